namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Game;
    using CYVEREX.Framework.GamerServices;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    /// <summary>
    /// The achievements of the first player. Awards and synchronizations are handed on to the achievement provider
    /// of the build; the achievements earned are kept in a data file of the game data manager, so they stay earned
    /// when the game starts again.
    /// </summary>
    public sealed class AchievementService : GamerServiceBase, IAchievementDataProvider
    {
        #region Constants

        /// <summary>
        /// The name of the data file that holds the earned achievements.
        /// </summary>
        private const string AchievementsFileName = "Achievements.xml";

        #endregion

        #region Fields

        /// <summary>
        /// The keys of the game's achievements, which the simulated provider knows. The game's own achievements are
        /// not part of the project: these are placeholders.
        /// </summary>
        private static readonly string[] AchievementKeys = { "Achievement1", "Achievement2", "Achievement3" };

        /// <summary>
        /// The earned achievements, as saved.
        /// </summary>
        private readonly AchievementState achievementState;

        /// <summary>
        /// The provider the awards and synchronizations are handed on to.
        /// </summary>
        private readonly IAchievementDataProvider dataProvider;

        /// <summary>
        /// The game data manager that saves the earned achievements.
        /// </summary>
        private readonly IGameDataManager gameDataManager;

        #endregion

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

            this.gameDataManager = gameDataManager;
            this.achievementState = gameDataManager.LoadDataFile<AchievementState>(AchievementsFileName);
            if (this.achievementState == null)
            {
                this.achievementState = new AchievementState { Achievements = new Collection<AchievementInfo>() };
                gameDataManager.AddDataFile(this.achievementState, AchievementsFileName);
            }

            // Picked as the leaderboards pick theirs: disabled services win over simulation. The simulated provider
            // answers at once, since nothing in the game runs its pending actions; awards are recorded through
            // their callbacks, as for every provider.
            if (this.AreLiveServicesDisabled())
            {
                this.dataProvider = new UnavailableAchievementProvider();
            }
            else if (this.IsLiveServicesSimulationEnabled())
            {
                this.dataProvider = new QueuedAchievementProvider(AchievementKeys, key => { }, false);
            }
            else
            {
                this.dataProvider = new SignedInAchievementProvider(this.PlayerIndex);
            }

            this.CompleteInitialization();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Awards an achievement; once the provider confirms it, it is saved as earned.
        /// </summary>
        /// <param name="achievementId">The key of the achievement.</param>
        /// <param name="callback">Called with the key once the provider has answered.</param>
        public void AwardAchievement(string achievementId, AwardAchievementCallback callback)
        {
            this.dataProvider.AwardAchievement(
                achievementId,
                (key, failed) =>
                    {
                        if (!failed)
                        {
                            this.SaveEarned(key);
                        }

                        callback(key, failed);
                    });
        }

        /// <summary>
        /// Gets the achievements from the provider, with those saved as earned marked earned.
        /// </summary>
        /// <param name="callback">Called with the achievements once the provider has answered.</param>
        public void GetAchievements(SynchronizeAchievementsCallback callback)
        {
            this.dataProvider.GetAchievements(
                (achievements, failed) =>
                    {
                        foreach (AchievementInfo achievement in achievements.Where(a => !a.IsEarned))
                        {
                            AchievementInfo earned = this.achievementState.Achievements.FirstOrDefault(a => a.Key == achievement.Key);
                            if (earned != null)
                            {
                                achievement.IsEarned = true;
                                achievement.EarnedDateTime = earned.EarnedDateTime;
                            }
                        }

                        this.State = failed ? ServiceState.Failed : ServiceState.Ready;
                        callback(achievements, failed);
                    });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves an achievement as earned, unless it was saved before.
        /// </summary>
        /// <param name="key">The key of the achievement.</param>
        private void SaveEarned([NotNull] string key)
        {
            if (this.achievementState.Achievements.Any(a => a.Key == key))
            {
                return;
            }

            this.achievementState.Achievements.Add(new AchievementInfo { Key = key, IsEarned = true, EarnedDateTime = DateTime.Now });
            this.gameDataManager.Save();
        }

        #endregion
    }
}
