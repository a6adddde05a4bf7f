namespace CYVEREX.Framework.GamerServices
{
    using System.Collections.Generic;

    /// <summary>
    /// Callback as passed to <see cref="ILeaderboardDataProvider.GetCurrentUserStatsPage" />, <see cref="ILeaderboardDataProvider.GetTopRecordsPage" />, <see cref="ILeaderboardDataProvider.PageDown" /> or
    /// <see cref="ILeaderboardDataProvider.PageUp" />.
    /// </summary>
    /// <param name="entries">
    /// The entries.
    /// </param>
    /// <param name="hasFailed">
    /// Failure state; false when left out.
    /// </param>
    public delegate void RefreshLeaderboardCallback(IEnumerable<LeaderboardEntry> entries, bool hasFailed = false);
}
