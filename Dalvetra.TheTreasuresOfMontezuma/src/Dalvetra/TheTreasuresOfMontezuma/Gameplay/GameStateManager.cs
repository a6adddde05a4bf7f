namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using CYVEREX.Framework.Audio;
    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Game;
    using Dalvetra.TheTreasuresOfMontezuma.Gameplay.GameData;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    /// <summary>
    /// Manages the state of the game: loads the game data and the player data when the game starts,
    /// applies the saved volumes, saves the data when it exits, and follows the trial state of the game.
    /// </summary>
    public sealed class GameStateManager : GameComponent, IGameStateManager
    {
        #region Fields

        /// <summary>
        /// The dependency injection container.
        /// </summary>
        private readonly IInstanceContainer container;

        /// <summary>
        /// The game data manager; <see langword="null" /> until the data is loaded and once it is saved.
        /// </summary>
        private GameDataManager<CYVEREX.Framework.Game.GameData, MontezumaPlayerData> gameDataManager;

        /// <summary>
        /// The trial state as last read; <see langword="null" /> until it is read first.
        /// </summary>
        private bool? lastIsInTrialMode;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GameStateManager" /> class.
        /// </summary>
        /// <param name="container">The dependency injection container; the game data manager is
        /// resolved from it when the component starts.</param>
        /// <param name="game">The game.</param>
        /// <param name="gameScreenManager">The screen manager.</param>
        public GameStateManager([NotNull] IInstanceContainer container, [NotNull] Microsoft.Xna.Framework.Game game, [NotNull] GameScreenManager gameScreenManager)
            : base(game)
        {
            Validate.ArgumentNotNull(container, "container");
            Validate.ArgumentNotNull(gameScreenManager, "gameScreenManager");

            this.container = container;
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the trial state is read first and whenever it changes afterwards. The game
        /// data still holds the state recorded before while the handlers run.
        /// </summary>
        public event EventHandler IsTrialModeUpdated;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether the game runs as a trial, as the gamer services report it.
        /// </summary>
        /// <value><see langword="true" /> if the game runs as a trial; otherwise, <see langword="false" />.</value>
        public bool IsInTrialMode
        {
            get
            {
                return Guide.IsTrialMode;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Loads the game data and the player data, applies the saved volumes, then reads the trial state.
        /// </summary>
        public override void Initialize()
        {
            this.gameDataManager = this.container.Resolve<GameDataManager<CYVEREX.Framework.Game.GameData, MontezumaPlayerData>>();
            this.gameDataManager.LoadGameData();
            this.gameDataManager.LoadPlayerData();

            // The saved volumes reach the audio. A sound effects volume never set (NaN) plays the
            // effects at full volume; a music volume never set leaves the music as it is.
            float soundEffectsVolume = this.gameDataManager.GameData.SoundEffectsVolume;
            this.container.Resolve<IAudioService>().SoundEffectCategories.DefaultCategory.Volume = float.IsNaN(soundEffectsVolume) ? 1.0f : soundEffectsVolume;
            BackgroundMusicPlayer.Volume = this.gameDataManager.GameData.MusicVolume;

            this.UpdateIsInTrialMode();

            base.Initialize();
        }

        /// <summary>
        /// Reads the trial state.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(GameTime gameTime)
        {
            this.UpdateIsInTrialMode();

            base.Update(gameTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves the game data and the player data once, when the game disposes its components.
        /// </summary>
        /// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; otherwise, <see langword="false" />.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.gameDataManager != null)
            {
                this.gameDataManager.Save();
                this.gameDataManager = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the trial state. When it is read first or has changed, raises
        /// <see cref="IsTrialModeUpdated" /> and then records it in the game data.
        /// </summary>
        private void UpdateIsInTrialMode()
        {
            bool isInTrialMode = this.IsInTrialMode;
            if (this.lastIsInTrialMode == isInTrialMode)
            {
                return;
            }

            this.lastIsInTrialMode = isInTrialMode;

            EventHandler handler = this.IsTrialModeUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            this.gameDataManager.GameData.LastIsInTrialValue = isInTrialMode;
        }

        #endregion
    }
}
