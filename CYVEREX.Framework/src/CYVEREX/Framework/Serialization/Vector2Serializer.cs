namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System.IO;

    using Microsoft.Xna.Framework;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Writes and reads a <see cref="Vector2"/> in binary form; Deserialize reads the fields in the order Serialize writes them.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public static class Vector2Serializer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Reads a value written by <see cref="Serialize"/>.
        /// </summary>
        public static Vector2 Deserialize([NotNull] BinaryReader binaryReader)
        {
            float x = binaryReader.ReadSingle();
            float y = binaryReader.ReadSingle();
            return new Vector2(x, y);
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        public static void Serialize(Vector2 value, [NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(value.X);
            binaryWriter.Write(value.Y);
        }

        #endregion
    }
}
