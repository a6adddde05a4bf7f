/*
 * Keeps a cache of leaderboard entries fetched from an ILeaderboardDataProvider and exposes one
 * page of it at a time through CurrentPageEntries and three bindable flags. Each public request
 * first tries to serve the page from entriesCache by moving pageIndex; only when the cache cannot
 * fill the page does it call the provider, which answers through one of four Check callbacks that
 * all funnel into LoadEntries. LoadEntries replaces the cache, keeping a slice of old entries when
 * paging so the view stays continuous, and picks the new pageIndex. Every path ends in
 * UpdateState, which rebuilds the visible page, recomputes the flags and sets State. Initialize
 * must run before any other member, because the property values and page collection stay null
 * until then.
 */
namespace CYVEREX.Framework.GamerServices
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using CYVEREX.Framework.Bindings;
    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Game;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    /// <see cref="GamerServiceBase" /> extension to use as the base class for all leaderboards.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public abstract class LeaderboardServiceBase : GamerServiceBase
    {
#pragma warning disable SA1202 // Elements must be ordered by access
        /// <summary>
        /// Chosen by Initialize; every fetch, paging decision and flag computation reads its
        /// CanPageUp and CanPageDown to know whether the server holds more entries beyond the
        /// cache.
        /// </summary>
        [CanBeNull]
        private ILeaderboardDataProvider dataProvider;

        [CanBeNull]
        private DependencyPropertyValue<bool> canPageDownPropertyValue;

        [CanBeNull]
        private DependencyPropertyValue<bool> canPageUpPropertyValue;

        /// <summary>
        /// Page size in entries; pageIndex moves in steps of this value and TryGetFocusedPage uses
        /// half of it to center the current gamer.
        /// </summary>
        private int entriesPerPage;

        [CanBeNull]
        private DependencyPropertyValue<bool> isCurrentUserVisiblePropertyValue;

        /// <summary>
        /// Position of the current gamer's entry inside entriesCache, or null when the last batch
        /// did not contain it or after a score was submitted.
        /// </summary>
        [CanBeNull]
        private int? localIndexOfCurrentUser;

        /// <summary>
        /// Offset of the first shown entry inside entriesCache, not a page number; for example with
        /// 10 entries per page the second page starts at 10.
        /// </summary>
        private int pageIndex;

        /// <summary>
        /// Holds the last server batch, plus the entries kept from the previous batch when paging;
        /// all cache checks and page slices index into this list.
        /// </summary>
        private readonly List<LeaderboardEntry> entriesCache = new List<LeaderboardEntry>();

        /// <summary>
        /// The canPageDown <see cref="DependencyProperty" />.
        /// </summary>
        public static readonly DependencyProperty<bool> CanPageDownProperty = DependencyProperty.Register<bool>("CanPageDown", typeof(LeaderboardServiceBase));

        /// <summary>
        /// The canPageUp <see cref="DependencyProperty" />.
        /// </summary>
        public static readonly DependencyProperty<bool> CanPageUpProperty = DependencyProperty.Register<bool>("CanPageUp", typeof(LeaderboardServiceBase));

        /// <summary>
        /// The entries on the current page.
        /// </summary>
        private ObservableCollection<LeaderboardEntry> currentPageEntries;

        /// <summary>
        /// The isCurrentUserVisible <see cref="DependencyProperty" />.
        /// </summary>
        public static readonly DependencyProperty<bool> IsCurrentUserVisibleProperty = DependencyProperty.Register<bool>("IsCurrentUserVisible", typeof(LeaderboardServiceBase));
#pragma warning restore SA1202 // Elements must be ordered by access

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardServiceBase" /> class.
        /// </summary>
        /// <param name="playerIndex">
        /// Index of the associated player.
        /// </param>
        /// <param name="gameStateManager">
        /// The game state manager.
        /// </param>
        protected LeaderboardServiceBase(PlayerIndex playerIndex, [NotNull] IGameStateManager gameStateManager)
            : base(playerIndex, gameStateManager)
        {
        }

        /// <summary>
        /// Can page down.
        /// </summary>
        /// <value><c>true</c> if [can page down]; otherwise, <c>false</c>.</value>
        public bool CanPageDown
        {
            // Throws until Initialize has created the property value.
            get { return this.canPageDownPropertyValue.Value; }
        }

        /// <summary>
        /// Can page up.
        /// </summary>
        /// <value><c>true</c> if [can page up]; otherwise, <c>false</c>.</value>
        public bool CanPageUp
        {
            get { return this.canPageUpPropertyValue.Value; }
        }

        /// <summary>
        /// Collection of entries on the current page.
        /// </summary>
        public ObservableCollection<LeaderboardEntry> CurrentPageEntries
        {
            get { return this.currentPageEntries; }
        }

        /// <summary>
        /// Replaces the collection once; UpdateState later only clears and refills it, so bindings
        /// to the instance stay valid.
        /// </summary>
        private void SetCurrentPageEntries(ObservableCollection<LeaderboardEntry> value)
        {
            this.currentPageEntries = value;
        }

        /// <summary>
        /// Is current user visible.
        /// </summary>
        /// <value> <c>true</c> if [is current user visible]; otherwise, <c>false</c> . </value>
        public bool IsCurrentUserVisible
        {
            get { return this.isCurrentUserVisiblePropertyValue.Value; }
        }

        /// <summary>
        /// Requires a live gamer.
        /// </summary>
        protected override bool RequiresLiveUser
        {
            get { return true; }
        }

        /// <summary>
        /// Sets the simulation options.
        /// </summary>
        /// <param name="numberOfEntries">
        /// The number of entries.
        /// </param>
        /// <param name="playerEntryIndex">
        /// The player entry index.
        /// </param>
        [Conditional("SIMULATE_LIVE_SERVICES")]
        public void SetSimulationOptions(int numberOfEntries, int? playerEntryIndex)
        {
            // Continues only when simulation is on and services are not disabled, the same
            // combination under which the first Initialize overload builds a
            // PagedLeaderboardProvider, so the cast holds as long as that overload was used with
            // the same flag values.
            if (!IsLiveServicesSimulationEnabled() || AreLiveServicesDisabled())
            {
                return;
            }

            var leaderboardSimulator =
                    (PagedLeaderboardProvider)this.dataProvider;
            leaderboardSimulator.SetNumberOfEntries(numberOfEntries);
            leaderboardSimulator.SetPlayerIndex(playerEntryIndex);
        }

        /// <summary>
        /// Sends an update request for the leaderboard. Has no effect when called while the service waits for a server response.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        public void GetCurrentUserStatsPage()
        {
            if (this.IsWaitingForServerResponse || this.IsDisabled || !this.IsGamerSignedIn)
            {
                return;
            }

            // Answers from the cache when it already knows where the gamer stands; a Ready state
            // is required so a failed or pending result is never reused.
            if (this.IsCurrentUserPageCached())
            {
                this.LoadFromCache();
                return;
            }

            // Set before the provider call so that, if the callback runs synchronously, the Ready
            // or Failed state it sets is the one that remains; this also clears both paging flags
            // while the request is open.
            this.UpdateState(ServiceState.WaitingForServerResponse);
            try
            {
                // Requests a batch of 100 entries regardless of entriesPerPage, so several pages
                // can later be served from the cache.
                this.dataProvider.GetCurrentUserStatsPage(100, this.CheckCurrentUserStatsPage);
            }
            catch (GameUpdateRequiredException)
            {
                // A required game update turns live services off and is passed on to the caller,
                // unlike other errors, which only mark the service Failed.
                DisableLiveServices();
                throw;
            }
            catch (Exception)
            {
                this.UpdateState(ServiceState.Failed);
            }
        }

        /// <summary>
        /// Sends an update request for the leaderboard. Has no effect when called while the service waits for a server response.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        public void GetTopRecordsPage()
        {
            if (this.IsWaitingForServerResponse || this.IsDisabled || !this.IsGamerSignedIn)
            {
                return;
            }

            // The top page is cached when the cache already begins at the first record, that is,
            // the provider cannot page up.
            if (this.IsTopPageCached())
            {
                this.LoadFromCacheAtStart();
                return;
            }

            this.UpdateState(ServiceState.WaitingForServerResponse);
            try
            {
                this.dataProvider.GetTopRecordsPage(100, this.CheckStartOfList);
            }
            catch (GameUpdateRequiredException)
            {
                DisableLiveServices();
                throw;
            }
            catch (Exception)
            {
                this.UpdateState(ServiceState.Failed);
            }
        }

        /// <summary>
        /// Advances to the next page. Has no effect when called while the service waits for a server response.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        public void PageDown()
        {
            if (this.IsWaitingForServerResponse || this.IsDisabled || !this.IsGamerSignedIn)
            {
                return;
            }

            if (!this.CanPageDown)
            {
                return;
            }

            // Moves within the cache when it holds enough entries beyond the current page;
            // otherwise the provider is asked for the next batch.
            if (this.IsAtFollowingPage())
            {
                this.pageIndex += this.entriesPerPage;
                this.UpdateState(ServiceState.Ready);
                return;
            }

            this.UpdateState(ServiceState.WaitingForServerResponse);
            try
            {
                this.dataProvider.PageDown(this.CheckFollowingEntriesPage);
            }
            catch (GameUpdateRequiredException)
            {
                DisableLiveServices();
                throw;
            }
            catch (Exception)
            {
                this.UpdateState(ServiceState.Failed);
            }
        }

        /// <summary>
        /// Goes back a page. Has no effect when called while the service waits for a server response.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        public void PageUp()
        {
            if (this.IsWaitingForServerResponse || this.IsDisabled || !this.IsGamerSignedIn)
            {
                return;
            }

            if (!this.CanPageUp)
            {
                return;
            }

            // The cached case steps back one page and clamps at zero; for example an offset of 5
            // with 10 per page becomes 0 when the provider cannot page up.
            if (this.IsAtPrecedingPage())
            {
                this.pageIndex -= this.entriesPerPage;
                if (this.pageIndex < 0)
                {
                    this.pageIndex = 0;
                }

                this.UpdateState(ServiceState.Ready);
                return;
            }

            this.UpdateState(ServiceState.WaitingForServerResponse);
            try
            {
                this.dataProvider.PageUp(this.CheckPrecedingEntriesPage);
            }
            catch (GameUpdateRequiredException)
            {
                DisableLiveServices();
                throw;
            }
            catch (Exception)
            {
                this.UpdateState(ServiceState.Failed);
            }
        }

        /// <summary>
        /// Sends a request to update the leaderboard.
        /// </summary>
        /// <param name="score">
        /// The score associated with the given outcome.
        /// </param>
        /// <param name="leaderboardOutcome">
        /// The leaderboard outcome.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
        protected void UpdateLeaderboard(long score, LeaderboardOutcome leaderboardOutcome)
        {
            // Scores are not submitted in trial mode or without a signed-in gamer.
            if (!this.IsGamerSignedIn || this.IsDisabled || this.IsInTrialMode)
            {
                return;
            }

            try
            {
                this.dataProvider.UpdateLeaderboard(score, leaderboardOutcome);
                // Forgetting the gamer's position makes TryGetFocusedPage fail, so the next
                // GetCurrentUserStatsPage fetches fresh data that includes the new score.
                this.localIndexOfCurrentUser = null;
            }
            catch (GameUpdateRequiredException)
            {
                // Unlike the fetch methods, this path disables live services without rethrowing.
                DisableLiveServices();
            }
            catch (Exception)
            {
                this.UpdateState(ServiceState.Failed);
            }
        }

        /// <summary>
        /// Is called when a player becomes available.
        /// </summary>
        protected sealed override void OnGamerSignedIn()
        {
        }

        /// <summary>
        /// Is called when a players becomes unavailable.
        /// </summary>
        protected sealed override void OnGamerSignedOut()
        {
            // Drops cached entries so a later gamer cannot be served the previous gamer's data.
            this.entriesCache.Clear();
        }

        /// <summary>
        /// Is called when the trial mode is detected or undetected.
        /// </summary>
        protected sealed override void OnIsInTrialModeUpdated()
        {
        }

        /// <summary>
        /// Initializes the specified dataProvider.
        /// </summary>
        /// <param name="entriesPerPage">
        /// The number entries on one page.
        /// </param>
        /// <param name="gameMode">
        /// The game mode.
        /// </param>
        /// <param name="leaderboardKey">
        /// The leader board key to be used.
        /// </param>
        protected void Initialize(int entriesPerPage, int gameMode, LeaderboardKey leaderboardKey)
        {
            ILeaderboardDataProvider newDataProvider;
            // Disabled services get a provider that returns nothing, simulation gets a local paged
            // provider sized by the simulated counts, and otherwise the live provider for this
            // player, game mode and key is used.
            if (AreLiveServicesDisabled())
            {
                newDataProvider = new NullLeaderboardProvider();
            }
            else if (IsLiveServicesSimulationEnabled())
            {
                newDataProvider =
                        new PagedLeaderboardProvider(
                                GetSimulatedNumberOfEntries(),
                                GetSimulatedPlayerEntryIndex());
            }
            else
            {
                newDataProvider = new LeaderboardProvider(this.PlayerIndex, gameMode, leaderboardKey);
            }

            this.Initialize(entriesPerPage, newDataProvider);
        }

        /// <summary>
        /// Initializes the specified entriesPerPage.
        /// </summary>
        /// <param name="entriesPerPage">
        /// The entries per page.
        /// </param>
        /// <param name="dataProvider">
        /// The data provider.
        /// </param>
        protected void Initialize(int entriesPerPage, [NotNull] ILeaderboardDataProvider dataProvider)
        {
            this.dataProvider = dataProvider;
            this.entriesPerPage = entriesPerPage;
            // The property values and the page collection are created before any UpdateState call,
            // since UpdateState writes to them without null checks.
            this.canPageDownPropertyValue = this.GetDependencyPropertyValue<bool>(CanPageDownProperty);
            this.canPageUpPropertyValue = this.GetDependencyPropertyValue<bool>(CanPageUpProperty);
            this.isCurrentUserVisiblePropertyValue = this.GetDependencyPropertyValue<bool>(IsCurrentUserVisibleProperty);
            this.SetCurrentPageEntries(new ObservableCollection<LeaderboardEntry>());

            this.CompleteInitialization();
        }

        private bool IsAtFollowingPage()
        {
            // When the server has nothing further, any entry past the current page is enough; with
            // 25 cached, 10 per page and an offset of 10, 10 < 15 holds and the last page shows 5
            // entries.
            if (!this.dataProvider.CanPageDown)
            {
                return this.pageIndex < this.entriesCache.Count - this.entriesPerPage;
            }

            // While the server can still supply more, only a full page left in the cache counts;
            // in the same example 25 - 10 - 10 = 5 is below 10, so PageDown fetches instead.
            var entriesLeftAfterCurrentPage = this.entriesCache.Count - this.pageIndex - this.entriesPerPage;
            return entriesLeftAfterCurrentPage >= this.entriesPerPage;
        }

        private bool IsAtPrecedingPage()
        {
            // Mirrors IsAtFollowingPage: without more server data any earlier entry suffices,
            // otherwise a full page must lie before the offset.
            if (!this.dataProvider.CanPageUp)
            {
                return this.pageIndex > 0;
            }

            return this.pageIndex >= this.entriesPerPage;
        }

        private bool IsCurrentUserPageCached()
        {
            if (this.State != ServiceState.Ready)
            {
                return false;
            }

            int newPageIndex;
            if (!this.TryGetFocusedPage(out newPageIndex))
            {
                return false;
            }

            // The centered page fits inside the cache, so no fetch is needed.
            if (newPageIndex + this.entriesPerPage <= this.entriesCache.Count)
            {
                return true;
            }

            // The page would run past the cache end; that is acceptable only when the server has
            // no further entries to fill it.
            if (this.dataProvider.CanPageDown)
            {
                return false;
            }

            return true;
        }

        private bool IsTopPageCached()
        {
            if (this.State != ServiceState.Ready)
            {
                return false;
            }

            return !this.dataProvider.CanPageUp;
        }

        [CanBeNull]
        private List<LeaderboardEntry> GetBestEntries(bool priorEntriesAvailable, bool followingEntriesAvailable)
        {
            // Called before the cache is replaced: when paging down it keeps the partial remainder
            // after the current page, when paging up it keeps up to one page before it, so the new
            // batch can be joined to what the user just saw.
            if (followingEntriesAvailable && this.pageIndex + this.entriesPerPage < this.entriesCache.Count)
            {
                return this.GetBestEntries(this.pageIndex + this.entriesPerPage);
            }

            if (priorEntriesAvailable && this.pageIndex > 0)
            {
                var subsetSize = this.entriesPerPage;
                var subsetIndex = this.pageIndex - this.entriesPerPage;
                // Near the start fewer than a full page precede the offset; for example an offset
                // of 4 with 10 per page keeps entries 0 to 3.
                if (subsetIndex < 0)
                {
                    subsetIndex = 0;
                    subsetSize = this.pageIndex;
                }

                return this.GetBestEntries(subsetIndex, subsetSize);
            }

            return null;
        }

        [CanBeNull]
        private List<LeaderboardEntry> GetBestEntries(int fromIndex)
        {
            return this.GetBestEntries(fromIndex, this.entriesPerPage);
        }

        [CanBeNull]
        private List<LeaderboardEntry> GetBestEntries(int fromIndex, int elementsPerPage)
        {
            List<LeaderboardEntry> bestEntries = null;

            // An empty cache yields null, which UpdateState treats as an empty page.
            if (this.entriesCache.Count > 0)
            {
                var availableEntries = elementsPerPage;
                // The slice is shortened at the cache end; an offset of 20 in a cache of 25 with
                // 10 per page returns 5 entries.
                if (fromIndex + elementsPerPage > this.entriesCache.Count)
                {
                    availableEntries = this.entriesCache.Count - fromIndex;
                }

                bestEntries = this.entriesCache.GetRange(fromIndex, availableEntries);

                // Numbers each returned entry by its position within the slice; the entries are
                // shared with entriesCache, so their Index changes there as well.
                foreach (var bestEntry in bestEntries)
                {
                    bestEntry.Index = bestEntries.IndexOf(bestEntry);
                }
            }

            return bestEntries;
        }

        /// <summary>
        /// The four callbacks differ only in the flags passed to LoadEntries, which pick how the
        /// new batch is merged and where the offset lands.
        /// </summary>
        private void CheckCurrentUserStatsPage([NotNull] IEnumerable<LeaderboardEntry> entries, bool hasFailed)
        {
            this.LoadEntries(entries, hasFailed, false, false, false);
        }

        private void CheckStartOfList([NotNull] IEnumerable<LeaderboardEntry> entries, bool hasFailed)
        {
            this.LoadEntries(entries, hasFailed, false, false, true);
        }

        private void CheckFollowingEntriesPage([NotNull] IEnumerable<LeaderboardEntry> entries, bool hasFailed)
        {
            this.LoadEntries(entries, hasFailed, false, true, false);
        }

        private void CheckPrecedingEntriesPage([NotNull] IEnumerable<LeaderboardEntry> entries, bool hasFailed)
        {
            this.LoadEntries(entries, hasFailed, true, false, false);
        }

        private void LoadFromCache()
        {
            // Recenters on the gamer, or falls back to the top, and keeps the current state while
            // refreshing the page and flags.
            if (!this.TryGetFocusedPage(out this.pageIndex))
            {
                this.pageIndex = 0;
            }

            this.UpdateState(this.State);
        }

        private void LoadFromCacheAtStart()
        {
            this.pageIndex = 0;
            this.UpdateState(this.State);
        }

        private bool TryGetFocusedPage(out int focusedPageIndex)
        {
            if (this.localIndexOfCurrentUser.HasValue)
            {
                // Places the gamer near the middle of the page; with 10 per page a gamer at 37
                // gives an offset of 32, a gamer at 3 gives -2, clamped to 0.
                var indexOffsetToCenterOfCurrentPage = this.entriesPerPage / 2;

                focusedPageIndex = this.localIndexOfCurrentUser.Value - indexOffsetToCenterOfCurrentPage;
                if (focusedPageIndex < 0)
                {
                    focusedPageIndex = 0;
                }

                return true;
            }

            focusedPageIndex = 0;
            return false;
        }

        private void UpdateState(ServiceState newState)
        {
            // Always rebuilds the visible page from the cache at pageIndex, so any change to the
            // offset or cache becomes visible only through this method.
            this.CurrentPageEntries.Clear();

            var bestEntries = this.GetBestEntries(this.pageIndex);
            if (bestEntries != null)
            {
                this.CurrentPageEntries.AddRange(bestEntries);
            }

            // The gamer is visible when their cache index lies in the half-open range from
            // pageIndex to pageIndex plus one page.
            this.isCurrentUserVisiblePropertyValue.Value = this.localIndexOfCurrentUser.HasValue && this.pageIndex <= this.localIndexOfCurrentUser.Value
                                                           && this.localIndexOfCurrentUser < this.pageIndex + this.entriesPerPage;
            // Both paging flags are false in any state but Ready, which blocks paging while a
            // request is pending or after failure.
            this.canPageDownPropertyValue.Value = newState == ServiceState.Ready && (this.IsAtFollowingPage() || this.dataProvider.CanPageDown);
            this.canPageUpPropertyValue.Value = newState == ServiceState.Ready && (this.IsAtPrecedingPage() || this.dataProvider.CanPageUp);

            this.State = newState;
        }

        private void LoadEntries(
                [NotNull] IEnumerable<LeaderboardEntry> entries,
                bool hasFailed,
                bool isPrecedingPage,
                bool isFollowingPage,
                bool isStartOfList)
        {
            // The neighbouring entries must be taken before the cache is cleared below.
            List<LeaderboardEntry> priorEntries = null;

            if (isFollowingPage || isPrecedingPage)
            {
                priorEntries = this.GetBestEntries(isPrecedingPage, isFollowingPage);
            }

            this.entriesCache.Clear();
            this.entriesCache.AddRange(entries);
            // Only the first entry marked as the current gamer is used.
            var currentEntry = this.entriesCache.Where(e => e.IsCurrentGamerEntry).FirstOrDefault();
            if (currentEntry == null)
            {
                this.localIndexOfCurrentUser = null;
            }
            else
            {
                this.localIndexOfCurrentUser = this.entriesCache.IndexOf(currentEntry);
            }

            var newState = ServiceState.Ready;
            // A failed request resets to the top and leaves the cache holding whatever the
            // callback passed.
            if (hasFailed)
            {
                this.pageIndex = 0;
                newState = ServiceState.Failed;
            }
            else if (this.entriesCache.Count == 0)
            {
                newState = ServiceState.Ready;
            }
            else if (isFollowingPage)
            {
                // The kept remainder goes in front of the new batch and the offset resets to 0, so
                // the page shown starts with the entries that followed the old page; 5 kept plus
                // 100 new gives a page of the 5 old ones and the first 5 new.
                if (priorEntries != null)
                {
                    this.entriesCache.InsertRange(0, priorEntries);

                    // The saved entries move the new batch down, so the current user's index is
                    // taken again from the merged cache.
                    var currentIndex = this.entriesCache.FindIndex(e => e.IsCurrentGamerEntry);
                    this.localIndexOfCurrentUser = currentIndex < 0 ? (int?)null : currentIndex;
                }

                this.pageIndex = 0;
            }
            else if (isPrecedingPage)
            {
                if (priorEntries != null)
                {
                    // Kept entries go behind the new batch, so the indices of the new batch found
                    // above stay valid.
                    this.entriesCache.AddRange(priorEntries);
                }

                // Shows the last page of the merged cache; with fewer entries than a page the
                // result is negative and is clamped below.
                this.pageIndex = this.entriesCache.Count - this.entriesPerPage;
            }
            else if (isStartOfList)
            {
                this.pageIndex = 0;
            }
            else
            {
                // A plain current-user fetch centers on the gamer; if they are absent
                // TryGetFocusedPage sets the offset to 0.
                this.TryGetFocusedPage(out this.pageIndex);
            }

            if (this.pageIndex < 0)
            {
                this.pageIndex = 0;
            }

            this.UpdateState(newState);
        }
    }
}
