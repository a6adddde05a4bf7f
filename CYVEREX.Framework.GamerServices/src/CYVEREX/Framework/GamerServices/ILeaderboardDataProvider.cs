namespace CYVEREX.Framework.GamerServices
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Interface to handle leader boards.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public interface ILeaderboardDataProvider
    {
        /// <summary>
        /// Gets a value indicating whether a following page can be requested.
        /// </summary>
        bool CanPageDown { get; }

        /// <summary>
        /// Gets a value indicating whether a preceding page can be requested.
        /// </summary>
        bool CanPageUp { get; }

        /// <summary>
        /// Sends an update request for the leaderboard. Has no effect when called while the service waits for a server response. The callback is invoked when the request was successful.
        /// </summary>
        /// <param name="numberOfEntries">
        /// The number of entries.
        /// </param>
        /// <param name="callback">
        /// Is invoked when the request was successful.
        /// </param>
        void GetCurrentUserStatsPage(int numberOfEntries, [NotNull] RefreshLeaderboardCallback callback);

        /// <summary>
        /// Sends an update request for the leaderboard. Has no effect when called while the service waits for a server response. The callback is invoked when the request was successful.
        /// </summary>
        /// <param name="numberOfEntries">
        /// The number of entries.
        /// </param>
        /// <param name="callback">
        /// Is invoked when the request was successful.
        /// </param>
        void GetTopRecordsPage(int numberOfEntries, [NotNull] RefreshLeaderboardCallback callback);

        /// <summary>
        /// Advances to the next page. Has no effect when called while the service waits for a server response. The callback is invoked when the request was successful.
        /// </summary>
        /// <param name="callback">
        /// Is invoked when the request was successful.
        /// </param>
        void PageDown([NotNull] RefreshLeaderboardCallback callback);

        /// <summary>
        /// Goes back a page. Has no effect when called while the service waits for a server response. The callback is invoked when the request was successful.
        /// </summary>
        /// <param name="callback">
        /// Is invoked when the request was successful.
        /// </param>
        void PageUp([NotNull] RefreshLeaderboardCallback callback);

        /// <summary>
        /// Sends a request to update the leaderboard.
        /// </summary>
        /// <param name="score">
        /// The score associated with the given outcome.
        /// </param>
        /// <param name="leaderboardOutcome">
        /// The leaderboard outcome.
        /// </param>
        void UpdateLeaderboard(long score, LeaderboardOutcome leaderboardOutcome);
    }
}
