namespace Dalvetra.TheTreasuresOfMontezuma
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading;
    using Dalvetra.TheTreasuresOfMontezuma.Gameplay;
    using Dalvetra.TheTreasuresOfMontezuma.Gameplay.GameData;
    using Dalvetra.TheTreasuresOfMontezuma.Gameplay.Loading;
    using Dalvetra.TheTreasuresOfMontezuma.Gameplay.Resources;
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework;
    using CYVEREX.Framework.Audio;
    using CYVEREX.Framework.Bindings;
    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Content;
    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Game;
    using CYVEREX.Framework.GamerServices;
    using CYVEREX.Framework.Input;
    using CYVEREX.Framework.Render;
    using CYVEREX.Framework.UI;
    using CYVEREX.Framework.UI.Controls;
    using CYVEREX.Framework.UI.Skins;
    using CYVEREX.Framework.UI.Templates;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    /// Defines the entry point of the game content.
    /// </summary>
    public sealed class Game : Microsoft.Xna.Framework.Game
    {
        #region Fields

        /// <summary>
        /// The dependency injection container.
        /// </summary>
        private readonly InstanceContainer container;

        /// <summary>
        /// The achievement service.
        /// </summary>
        private AchievementService achievementService;

        /// <summary>
        /// The Arcade leaderboard service.
        /// </summary>
        private ArcadeLeaderboardService arcadeLeaderboardService;

        /// <summary>
        /// The Endless leaderboard service.
        /// </summary>
        private EndlessLeaderboardService endlessLeaderboardService;

        /// <summary>
        /// The audio component.
        /// </summary>
        private AudioComponent audioComponent;

        /// <summary>
        /// The background music player.
        /// </summary>
        private BackgroundMusicPlayer backgroundMusicPlayer;

        /// <summary>
        /// The Campaign leaderboard service.
        /// </summary>
        private CampaignLeaderboardService campaignLeaderboardService;

        /// <summary>
        /// The content manager.
        /// </summary>
        private ContentManager contentManager;

        /// <summary>
        /// The content service.
        /// </summary>
        private ContentService contentService;

        /// <summary>
        /// The game data manager.
        /// </summary>
        private GameDataManager<GameData, MontezumaPlayerData> gameDataManager;

        /// <summary>
        /// The screen manager.
        /// </summary>
        private GameScreenManager gameScreenManager;

        /// <summary>
        /// The game state manager.
        /// </summary>
        private GameStateManager gameStateManager;

        /// <summary>
        /// The input component.
        /// </summary>
        private InputComponent inputComponent;

        /// <summary>
        /// The render component.
        /// </summary>
        private RenderComponent renderComponent;

        /// <summary>
        /// The scene manager component.
        /// </summary>
        private SceneManagerComponent sceneManagerComponent;

        /// <summary>
        /// The touch panel device.
        /// </summary>
        private TouchPanelDevice touchPanelDevice;

        /// <summary>
        /// The guide helper.
        /// </summary>
        private GuideHelper guideHelper;

        /// <summary>
        /// The number of consequent updating errors to occur.
        /// </summary>
        private int updatingErrorsCount; // It is not read-only: it can be modified.

        /// <summary>
        /// The number of consequent rendering errors to occur.
        /// </summary>
        private int renderingErrorsCount; // It is not read-only: it can be modified.
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Game"/> class.
        /// </summary>
        public Game()
        {
            // ConfigureCulture compiles only into DEBUG builds, where it copies CurrentCulture
            // into the thread's UI culture before the next line reads CurrentUICulture. In other
            // builds the call is removed, and the device UI culture is used as it is.
            ConfigureCulture();

            ResourceAccessor.Culture = CultureInfo.CurrentUICulture;
            // GlobalResources shares the culture and ResourceManager of ResourceAccessor, so both
            // classes resolve strings the same way.
            GlobalResources.Culture = ResourceAccessor.Culture;
            GlobalResources.ResourceManager = ResourceAccessor.ResourceManager;

            // The container must exist before the Initialize calls below, since each of them
            // registers instances into it.
            this.container = new InstanceContainer();

            this.InitializeContent();
            this.InitializeInputDevices();
            this.InitializeAudio();
            this.InitializeGraphics();
            // InitializeLogic must run before InitializeServices, because the achievement and
            // leaderboard services take the game data manager and game state manager in their
            // constructors.
            this.InitializeLogic();
            this.InitializeServices();
            InitializeTemplates();
            this.InitializeMiscellaneous();

            // Set the fixed time step to 30 Hz.
            this.IsFixedTimeStep = true;
            // One update step every 1/30 s, which is about 33.3 ms per step.
            this.TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 30.0);

            // The XNA Game type resolves to this instance, registered once every other
            // registration is done.
            this.container.RegisterType<Microsoft.Xna.Framework.Game>(resolver => this, true);
        }
        #endregion

        #region Methods

        /// <summary>Releases the unmanaged resources used by the <see cref="Game"/> class and optionally releases the managed resources.</summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; otherwise, <see langword="false"/>.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        protected override void Dispose(Boolean disposing)
        {
            // The base class is disposed first. The finalizer path (disposing false) then touches
            // no managed fields.
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            // All the below Dispose calls can throw exceptions if they are called second time, so we are ignoring them.
            try
            {
                // These calls share one try block, so the first call that throws ends the sequence
                // and the ones after it are not run.
                this.container.Dispose();
                this.renderComponent.Dispose();
                this.contentManager.Dispose();
                this.inputComponent.Dispose();
                this.sceneManagerComponent.Dispose();
                this.audioComponent.Dispose();
                this.gameStateManager.Dispose();
                this.gameScreenManager.Dispose();
                this.campaignLeaderboardService.Dispose();
                this.arcadeLeaderboardService.Dispose();
                this.endlessLeaderboardService.Dispose();
                this.achievementService.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw([NotNull] GameTime gameTime)
        {
            try
            {
                this.GraphicsDevice.Clear(Color.Black);
                base.Draw(gameTime);
                // Resetting the count on a successful draw means only consecutive failures add up.
                // For example, fail, fail, success, fail leaves the count at 1.
                this.renderingErrorsCount = 0;
            }
            catch (Exception exception)
            {
                // Every failure is logged, including the ones that are swallowed.
                FlurrySession.LogGameRenderError(exception);

                this.renderingErrorsCount += 1;

                // The third failure in a row is rethrown; the first two are swallowed and the
                // frame is simply lost.
                if (this.renderingErrorsCount >= 3)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The content service and screen manager are initialized before any component is added
            // or base.Initialize runs.
            this.contentService.Initialize();
            this.gameScreenManager.Initialize();

            // We must add the input component first since all the other components can listen to it with an ordinary message handler.
            this.Components.Add(this.inputComponent);

            // We should add the audio component before the game state manager since the game state manager manages audio playback by audio events.
            this.Components.Add(this.audioComponent);

            // It comes after the audio component and before the scene manager and render
            // component.
            this.Components.Add(this.gameStateManager);

            // The scene manager should be added before render component to initialize stuff that should be rendered first.
            this.Components.Add(this.sceneManagerComponent);

            // The rendering component should be added last to be able to initialize everything that should be rendered.
            this.Components.Add(this.renderComponent);

            // base.Initialize initializes the components in the order they were added above.
            base.Initialize();

            // The session is started here and again on every activation.
            FlurrySession.Start();
        }

        /// <summary>
        /// Raises the <see cref="E:Microsoft.Xna.Framework.Game.Activated" /> event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event arguments.</param>
        protected override void OnActivated(Object sender, EventArgs args)
        {
            base.OnActivated(sender, args);

            // This runs on every activation, not only the first one.
            FlurrySession.Start();
        }

        /// <summary>
        /// This is called when the game should update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        protected override void Update([NotNull] GameTime gameTime)
        {
            try
            {
                // The guide helper call exists in WINDOWS_PHONE and WINDOWS builds. It sits inside
                // the try, so its errors count toward the three-failure limit.
                this.UpdateGuideHelper();

                base.Update(gameTime);
                // A successful update clears the count, so only consecutive failures lead to a
                // rethrow.
                this.updatingErrorsCount = 0;
            }
            catch (Exception exception)
            {
                FlurrySession.LogGameUpdateError(exception);

                this.updatingErrorsCount += 1;

                // The third consecutive update failure is rethrown; earlier ones are logged and
                // skipped.
                if (this.updatingErrorsCount >= 3)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Configures the culture settings.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ConfigureCulture()
        {
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;

            ResourceAccessor.Culture = cultureInfo;
            // CurrentCulture, not CurrentUICulture, is applied to both the thread culture and the
            // UI culture.
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Initializes the default control templates.
        /// </summary>
        private static void InitializeTemplates()
        {
            LabelTemplate.DefaultFont = new FontSkin(Gameplay.Content.UI.Fonts.Main);

            ControlTemplate<Button>.DefaultSkin = new SpriteSkin(Gameplay.Content.UI.Common.Buttons.Green);
            TextButtonTemplate.DefaultClickSound = Gameplay.Content.SoundEffects.UI.ButtonClick;

            ControlTemplate<Button>.DefaultSkin = new SpriteSkin(Gameplay.Content.UI.Common.Buttons.Green);

            // These comparers decide equality for Thickness and UpgradeLevel property values with
            // ==.
            PropertyMetadataBase.RegisterDefaultValueComparer<Thickness>((x, y) => x == y);
            PropertyMetadataBase.RegisterDefaultValueComparer<UpgradeLevel>((x, y) => x == y);
        }

        /// <summary>
        /// Logs an in-game error.
        /// </summary>
        /// <param name="exception">The error to log.</param>
        [Conditional("ENABLE_ERROR_LOGGING")]
        private void LogIngameError([NotNull] Exception exception)
        {
            this.gameDataManager.LogError(exception);
        }

        /// <summary>
        /// Updates the guide helper.
        /// </summary>
        [Conditional("WINDOWS_PHONE")]
        [Conditional("WINDOWS")]
        private void UpdateGuideHelper()
        {
            this.guideHelper.Update();
        }

        /// <summary>
        /// Initializes the audio.
        /// </summary>
        private void InitializeAudio()
        {
            // Playback is capped at 8 sound instances in total and at 2 instances of any single
            // sound.
            this.audioComponent = new AudioComponent(this, this.container) { MaximumSoundInstancesCount = 8, MaximumInstancesPerSound = 2 };
            var effectsCategory = new SoundEffectCategory(NameProvider.SfsCategory);
            this.audioComponent.SoundEffectCategories.Add(effectsCategory);
            // The category is added before it is named as the default, since the default is chosen
            // by name.
            this.audioComponent.SoundEffectCategories.SetDefaultCategory(effectsCategory.Name);
        }

        /// <summary>
        /// Initializes the content.
        /// </summary>
        private void InitializeContent()
        {
            var progressTicker = new ProgressTicker();
            // The same ProgressTicker instance is returned on every resolve.
            this.container.RegisterType(resolver => progressTicker, true);

            this.contentManager = new ContentManager(this.Services, NameProvider.RootDirectory);
            this.container.RegisterType<IContentManager>(resolver => this.contentManager);

            // The content service is built from the content manager, so the manager has to be
            // created first.
            this.contentService = new ContentService(this.container, this.contentManager);
            this.container.RegisterType<IContentService>(this.contentService);

            // The scene manager is only created here; it joins Components later, in Initialize.
            this.sceneManagerComponent = new SceneManagerComponent(this, this.container);
        }

        /// <summary>
        /// Initializes the game state.
        /// </summary>
        private void InitializeLogic()
        {
            this.gameDataManager = new GameDataManager<GameData, MontezumaPlayerData>(this.container);

            // One instance is registered under both its concrete type and IGameDataManager.
            this.container.RegisterType(this.gameDataManager);
            this.container.RegisterType<IGameDataManager>(this.gameDataManager);

            this.gameScreenManager = new GameScreenManager(this.container);

            // The game state manager takes the screen manager, so the screen manager is
            // constructed first.
            this.gameStateManager = new GameStateManager(this.container, this, this.gameScreenManager);
            this.container.RegisterType<IGameStateManager>(resolver => this.gameStateManager, true);
            // Trial-mode changes are reported through HandleIsTrialModeUpdated.
            this.gameStateManager.IsTrialModeUpdated += this.HandleIsTrialModeUpdated;
        }

        /// <summary>
        /// Initializes the services.
        /// </summary>
        private void InitializeServices()
        {
            this.guideHelper = new GuideHelper();
            this.container.RegisterType<IGuideHelper>(resolver => this.guideHelper, true);

            // These services take the managers created in InitializeLogic, so that method must run
            // first.
            this.achievementService = new AchievementService(this.gameDataManager, this.gameStateManager);
            this.container.RegisterType(this.achievementService);

            this.campaignLeaderboardService = new CampaignLeaderboardService(this.gameStateManager, this.gameDataManager);
            this.container.RegisterType(this.campaignLeaderboardService);

            this.arcadeLeaderboardService = new ArcadeLeaderboardService(this.gameStateManager, this.gameDataManager);
            this.container.RegisterType(this.arcadeLeaderboardService);

            this.endlessLeaderboardService = new EndlessLeaderboardService(this.gameStateManager, this.gameDataManager);
            this.container.RegisterType(this.endlessLeaderboardService);
        }

        /// <summary>
        /// Initializes the graphics.
        /// </summary>
        private void InitializeGraphics()
        {
            this.renderComponent = new RenderComponent(this, this.container);

            // The graphics device manager is resolved from the container rather than created here.
            // Its settings are applied in the constructor, so they are already in place when XNA
            // creates the device, before Initialize.
            GraphicsDeviceManager graphicsDeviceManager = this.container.Resolve<GraphicsDeviceManager>();
            // The desktop build (WINDOWS) shows the back buffer in a window of its size: full screen
            // there switches the display mode, and with no window manager (as under Xvfb) the window
            // keeps its first size, 800 by 480.
#if !WINDOWS
            graphicsDeviceManager.IsFullScreen = true;
#endif
            // The back buffer is 480 by 800, full screen on the phone, portrait only.
            graphicsDeviceManager.PreferredBackBufferWidth = 480;
            graphicsDeviceManager.PreferredBackBufferHeight = 800;
            graphicsDeviceManager.SupportedOrientations = DisplayOrientation.Portrait;
        }

        /// <summary>
        /// Initializes the input.
        /// </summary>
        private void InitializeInputDevices()
        {
            this.inputComponent = new InputComponent(this, this.container);

            // Each of these calls exists only when its build symbol is defined. With neither
            // symbol, the input component has no devices.
            this.InitializeDesktopBuildInputDevices();
            this.InitializeMobileBuildInputDevices();
        }

        /// <summary>
        /// Initializes the miscellaneous stuff.
        /// </summary>
        private void InitializeMiscellaneous()
        {
            this.backgroundMusicPlayer = new BackgroundMusicPlayer(this.container);
            this.container.RegisterType(resolver => this.backgroundMusicPlayer, true);
        }

        /// <summary>
        /// Initializes the input devices available on desktop.
        /// </summary>
        [Conditional("WINDOWS")]
        private void InitializeDesktopBuildInputDevices()
        {
            // The cursor is neither locked to nor stopped at the window borders, and it stays
            // visible.
            var mouseDevice = new MouseDevice(PlayerIndex.One, this.Window) { LockCursorToWindow = false, StopOnWindowBorders = false };
            this.IsMouseVisible = true;
            this.inputComponent.AddDevice(mouseDevice);
        }

        /// <summary>
        /// Initializes the input devices available on mobile.
        /// </summary>
        [Conditional("WINDOWS_PHONE")]
        private void InitializeMobileBuildInputDevices()
        {
            var mouseDevice = new MouseDevice(PlayerIndex.One, this.Window);
            this.inputComponent.AddDevice(mouseDevice);

            var gamepadDevice = new GamepadDevice(PlayerIndex.One);
            this.inputComponent.AddDevice(gamepadDevice);

            this.touchPanelDevice = new TouchPanelDevice(PlayerIndex.One);
        }

        /// <summary>
        /// Handles the is trial mode updated.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event arguments.</param>
        private void HandleIsTrialModeUpdated(Object sender, EventArgs args)
        {
            // A purchase is logged only when a last trial value has been recorded and it differs
            // from the current trial state. A null last value logs nothing.
            if (this.gameDataManager.GameData.LastIsInTrialValue != null && this.gameDataManager.GameData.LastIsInTrialValue != this.gameStateManager.IsInTrialMode)
            {
                FlurrySession.LogGamePurchasedEvent();
            }
        }
        #endregion
    }
}
