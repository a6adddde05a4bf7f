namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Game;
    using CYVEREX.Framework.GamerServices;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    /// <summary>
    /// The achievements of the first player.
    /// </summary>
    public sealed class AchievementService : GamerServiceBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AchievementService" /> class.
        /// </summary>
        /// <param name="gameDataManager">The game data manager.</param>
        /// <param name="gameStateManager">The game state manager.</param>
        public AchievementService([NotNull] IGameDataManager gameDataManager, [NotNull] IGameStateManager gameStateManager)
            : base(PlayerIndex.One, gameStateManager)
        {
            Validate.ArgumentNotNull(gameDataManager, "gameDataManager");
        }

        #endregion
    }
}
