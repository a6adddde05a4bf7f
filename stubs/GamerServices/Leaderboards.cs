// Stand-in for the leaderboard types of Microsoft.Xna.Framework.GamerServices (XNA 4's Xbox LIVE leaderboards, which
// MonoGame does not have): LeaderboardKey, LeaderboardOutcome, LeaderboardIdentity, LeaderboardReader, LeaderboardWriter,
// LeaderboardEntry and PropertyDictionary. Only the members the project calls. There is no live service to read from:
// a read completes at once and ending it fails, and with nobody signed in there is no writer.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The kind of a leaderboard.
    /// </summary>
    public enum LeaderboardKey
    {
        BestScoreLifeTime,
        BestScoreRecent,
        BestTimeLifeTime,
        BestTimeRecent
    }

    /// <summary>
    /// The outcome of a game as a leaderboard stores it.
    /// </summary>
    public enum LeaderboardOutcome
    {
        None,
        Win,
        Loss,
        Tie
    }

    /// <summary>
    /// Names one leaderboard: a key and a game mode.
    /// </summary>
    public struct LeaderboardIdentity
    {
        public LeaderboardKey Key { get; set; }

        public int GameMode { get; set; }

        public static LeaderboardIdentity Create(LeaderboardKey key, int gameMode)
        {
            return new LeaderboardIdentity { Key = key, GameMode = gameMode };
        }
    }

    /// <summary>
    /// A page of a leaderboard read from the live service. Without the service no page can be read.
    /// </summary>
    public sealed class LeaderboardReader
    {
        private LeaderboardReader()
        {
        }

        public bool CanPageDown
        {
            get { return false; }
        }

        public bool CanPageUp
        {
            get { return false; }
        }

        public ReadOnlyCollection<LeaderboardEntry> Entries
        {
            get { return new ReadOnlyCollection<LeaderboardEntry>(new List<LeaderboardEntry>()); }
        }

        public static IAsyncResult BeginRead(LeaderboardIdentity leaderboardId, Gamer pivotGamer, int pageSize, AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Complete(callback, asyncState);
        }

        public static IAsyncResult BeginRead(LeaderboardIdentity leaderboardId, int pageStart, int pageSize, AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Complete(callback, asyncState);
        }

        /// <summary>
        /// Ends a read: fails, as there is no live service.
        /// </summary>
        public static LeaderboardReader EndRead(IAsyncResult result)
        {
            throw NotAvailable();
        }

        public IAsyncResult BeginPageDown(AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Complete(callback, asyncState);
        }

        public void EndPageDown(IAsyncResult result)
        {
            throw NotAvailable();
        }

        public IAsyncResult BeginPageUp(AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Complete(callback, asyncState);
        }

        public void EndPageUp(IAsyncResult result)
        {
            throw NotAvailable();
        }

        private static Exception NotAvailable()
        {
            return new InvalidOperationException("Xbox LIVE is not available.");
        }
    }

    /// <summary>
    /// Writes the signed-in gamer's leaderboard entries.
    /// </summary>
    public sealed class LeaderboardWriter
    {
        private readonly Dictionary<LeaderboardIdentity, LeaderboardEntry> entries = new Dictionary<LeaderboardIdentity, LeaderboardEntry>();

        internal LeaderboardWriter()
        {
        }

        public LeaderboardEntry GetLeaderboard(LeaderboardIdentity leaderboardId)
        {
            LeaderboardEntry entry;
            if (!this.entries.TryGetValue(leaderboardId, out entry))
            {
                entry = new LeaderboardEntry();
                this.entries.Add(leaderboardId, entry);
            }

            return entry;
        }
    }

    /// <summary>
    /// One gamer's entry on a leaderboard.
    /// </summary>
    public sealed class LeaderboardEntry
    {
        private readonly PropertyDictionary columns = new PropertyDictionary();

        internal LeaderboardEntry()
        {
        }

        public Gamer Gamer { get; internal set; }

        public long Rating { get; set; }

        public PropertyDictionary Columns
        {
            get { return this.columns; }
        }
    }

    /// <summary>
    /// The named column values of a leaderboard entry.
    /// </summary>
    public sealed class PropertyDictionary
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal PropertyDictionary()
        {
        }

        public void SetValue(string key, long value)
        {
            this.values[key] = value;
        }

        public void SetValue(string key, LeaderboardOutcome value)
        {
            this.values[key] = value;
        }

        public void SetValue(string key, DateTime value)
        {
            this.values[key] = value;
        }
    }
}
