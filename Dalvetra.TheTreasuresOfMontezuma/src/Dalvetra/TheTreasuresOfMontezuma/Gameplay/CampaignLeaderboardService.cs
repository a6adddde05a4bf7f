namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using CYVEREX.Framework.Game;
    using CYVEREX.Framework.GamerServices;
    using Dalvetra.TheTreasuresOfMontezuma.Gameplay.Resources;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    /// <summary>
    /// The leaderboard of the Campaign game mode, for the first player.
    /// </summary>
    public sealed class CampaignLeaderboardService : LeaderboardServiceBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CampaignLeaderboardService" /> class.
        /// </summary>
        /// <param name="gameStateManager">The game state manager.</param>
        /// <param name="gameDataManager">The game data manager.</param>
        public CampaignLeaderboardService([NotNull] IGameStateManager gameStateManager, [NotNull] IGameDataManager gameDataManager)
            : base(PlayerIndex.One, gameStateManager)
        {
            Validate.ArgumentNotNull(gameDataManager, "gameDataManager");

            // Game mode 0: the Campaign mode, first in the order the game creates its leaderboards in.
            this.Initialize(NameProvider.LeaderboardEntriesPerPage, 0, LeaderboardKey.BestScoreLifeTime);
        }

        #endregion
    }
}
