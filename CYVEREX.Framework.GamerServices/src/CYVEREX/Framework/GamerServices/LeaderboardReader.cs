namespace CYVEREX.Framework.GamerServices
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using TalriTia.Net.Annotations;

    /// <summary>
    /// A page of <see cref="LeaderboardEntry" />s as a leaderboard provider hands it to its callback.
    /// </summary>
    public sealed class LeaderboardReader : ReadOnlyCollection<LeaderboardEntry>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardReader" /> class.
        /// </summary>
        /// <param name="entries">
        /// The entries of the page.
        /// </param>
        public LeaderboardReader([NotNull] List<LeaderboardEntry> entries)
            : base(entries)
        {
        }
    }
}
