namespace CYVEREX.Framework.Game
{

    using System.IO;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Serialization;

    /// <summary>
    /// Base class of the data kept per player, saved by the <see cref="GameDataManager{TGameData, TPlayerData}" />.
    /// A game derives from it and serializes its own values.
    /// </summary>
    public class PlayerData : ISerializable
    {

        #region Constructors and Destructors

        public PlayerData()
        {
        }

        #endregion

        #region Public methods and operators

        /// <summary>
        /// Resets the player's values.
        /// </summary>
        public virtual void Clear()
        {
        }

        public virtual void Serialize([NotNull]
        BinaryWriter binaryWriter)
        {
        }

        public virtual void Deserialize([NotNull]
        BinaryReader binaryReader)
        {
        }

        #endregion
    }

}
