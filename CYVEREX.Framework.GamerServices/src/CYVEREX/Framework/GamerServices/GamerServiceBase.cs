namespace CYVEREX.Framework.GamerServices
{
    using System;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using CYVEREX.Framework.Bindings;
    using CYVEREX.Framework.Game;

    /// <summary>
    /// Base class for the services of one player that use the gamer services (leaderboards, achievements).
    /// It tells whether a gamer is signed in, whether the game runs as a trial, and whether the live services
    /// are disabled or simulated.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public abstract class GamerServiceBase : DependencyObject
    {
        /// <summary>
        /// Set once a game update is found to be required; from then on no service reaches the live services.
        /// </summary>
        private static bool liveServicesDisabled;

        [NotNull]
        private readonly IGameStateManager gameStateManager;

        private readonly PlayerIndex playerIndex;

        private ServiceState state;

        /// <summary>
        /// Initializes a new instance of the <see cref="GamerServiceBase" /> class.
        /// </summary>
        /// <param name="playerIndex">
        /// Index of the associated player.
        /// </param>
        /// <param name="gameStateManager">
        /// The game state manager, which tells the trial state.
        /// </param>
        protected GamerServiceBase(PlayerIndex playerIndex, [NotNull] IGameStateManager gameStateManager)
        {
            Validate.ArgumentNotNull(gameStateManager, "gameStateManager");
            this.playerIndex = playerIndex;
            this.gameStateManager = gameStateManager;
            this.gameStateManager.IsTrialModeUpdated += this.HandleIsTrialModeUpdated;
        }

        /// <summary>
        /// Gets the index of the associated player.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return this.playerIndex; }
        }

        /// <summary>
        /// Gets the state of the service.
        /// </summary>
        public ServiceState State
        {
            get { return this.state; }
            protected set { this.state = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the service waits for a server response.
        /// </summary>
        public bool IsWaitingForServerResponse
        {
            get { return this.State == ServiceState.WaitingForServerResponse; }
        }

        /// <summary>
        /// Gets a value indicating whether the service is disabled.
        /// </summary>
        public bool IsDisabled
        {
            get { return this.State == ServiceState.Disabled; }
        }

        /// <summary>
        /// Gets a value indicating whether a gamer is signed in for the player. While the live services are
        /// simulated, the simulated gamer is.
        /// </summary>
        public bool IsGamerSignedIn
        {
            get
            {
                if (this.IsLiveServicesSimulationEnabled())
                {
                    return true;
                }

                SignedInGamer gamer = SignedInGamer.SignedInGamers[this.playerIndex];
                return gamer != null && (!this.RequiresLiveUser || gamer.IsSignedInToLive);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the game runs as a trial.
        /// </summary>
        public bool IsInTrialMode
        {
            get { return this.gameStateManager.IsInTrialMode; }
        }

        /// <summary>
        /// Gets a value indicating whether the service needs a gamer signed in to Xbox LIVE, not only a local profile.
        /// </summary>
        protected virtual bool RequiresLiveUser
        {
            get { return false; }
        }

        /// <summary>
        /// Is called when a gamer is found signed in for the player.
        /// </summary>
        protected virtual void OnGamerSignedIn()
        {
        }

        /// <summary>
        /// Is called when the player's gamer signs out.
        /// </summary>
        protected virtual void OnGamerSignedOut()
        {
        }

        /// <summary>
        /// Is called when the trial mode is detected or undetected.
        /// </summary>
        protected virtual void OnIsInTrialModeUpdated()
        {
        }

        /// <summary>
        /// Tells whether the live services are simulated: Windows builds reach no Xbox LIVE, so they use the
        /// simulated providers, as do builds that define SIMULATE_LIVE_SERVICES.
        /// </summary>
        protected bool IsLiveServicesSimulationEnabled()
        {
#if SIMULATE_LIVE_SERVICES || WINDOWS
            return true;
#else
            return false;
#endif
        }

        /// <summary>
        /// Tells whether the live services were disabled, because a game update is required.
        /// </summary>
        protected bool AreLiveServicesDisabled()
        {
            return liveServicesDisabled;
        }

        /// <summary>
        /// Disables the live services for every service, and this service at once.
        /// </summary>
        protected void DisableLiveServices()
        {
            liveServicesDisabled = true;
            this.State = ServiceState.Disabled;
        }

        /// <summary>
        /// Gets the number of entries of a simulated leaderboard.
        /// </summary>
        protected virtual int GetSimulatedNumberOfEntries()
        {
            return 100;
        }

        /// <summary>
        /// Gets the index of the simulated gamer's entry on a simulated leaderboard, or null for none.
        /// </summary>
        protected virtual int? GetSimulatedPlayerEntryIndex()
        {
            return null;
        }

        /// <summary>
        /// Sets the first state once the derived service has set up its provider.
        /// </summary>
        protected void CompleteInitialization()
        {
            if (this.AreLiveServicesDisabled())
            {
                this.State = ServiceState.Disabled;
                return;
            }

            if (!this.IsGamerSignedIn)
            {
                this.State = ServiceState.NotSignedIn;
                return;
            }

            this.State = ServiceState.NotSynchronized;
            this.OnGamerSignedIn();
        }

        /// <summary>
        /// Stops listening to the trial state.
        /// </summary>
        protected override void OnDisposed(bool disposing)
        {
            this.gameStateManager.IsTrialModeUpdated -= this.HandleIsTrialModeUpdated;

            base.OnDisposed(disposing);
        }

        private void HandleIsTrialModeUpdated(object sender, EventArgs e)
        {
            this.OnIsInTrialModeUpdated();
        }
    }
}
