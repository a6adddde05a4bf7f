// Stand-in for Microsoft.Xna.Framework.GamerServices.Gamer, SignedInGamer, SignedInGamerCollection, Achievement and
// AchievementCollection (XNA 4's Xbox LIVE sign-in and achievements, which MonoGame does not have). Only the members the
// project calls. Nobody is signed in here: SignedInGamers answers null for every player, so no gamer object is ever made.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A gamer profile.
    /// </summary>
    public abstract class Gamer
    {
        internal Gamer()
        {
        }

        public string Gamertag { get; internal set; }
    }

    /// <summary>
    /// A gamer signed in on this machine. There is no sign-in service here, so none exists.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        private SignedInGamer()
        {
        }

        /// <summary>
        /// Gets the signed-in gamers: nobody.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        /// <summary>
        /// Gets whether the gamer is signed in to Xbox LIVE.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public LeaderboardWriter LeaderboardWriter
        {
            get { throw NotAvailable(); }
        }

        public IAsyncResult BeginAwardAchievement(string achievementKey, AsyncCallback callback, object state)
        {
            throw NotAvailable();
        }

        public void EndAwardAchievement(IAsyncResult result)
        {
            throw NotAvailable();
        }

        public IAsyncResult BeginGetAchievements(AsyncCallback callback, object state)
        {
            throw NotAvailable();
        }

        public AchievementCollection EndGetAchievements(IAsyncResult result)
        {
            throw NotAvailable();
        }

        private static Exception NotAvailable()
        {
            return new InvalidOperationException("Xbox LIVE is not available.");
        }
    }

    /// <summary>
    /// The signed-in gamers by player.
    /// </summary>
    public sealed class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        /// <summary>
        /// Gets the gamer signed in for the player: always null, as nobody is signed in.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    /// <summary>
    /// An achievement as the live service reports it.
    /// </summary>
    public sealed class Achievement
    {
        internal Achievement()
        {
        }

        public string Key { get; internal set; }

        public DateTime EarnedDateTime { get; internal set; }

        public bool IsEarned { get; internal set; }
    }

    /// <summary>
    /// The achievements of a gamer.
    /// </summary>
    public sealed class AchievementCollection : IEnumerable<Achievement>
    {
        private readonly List<Achievement> achievements = new List<Achievement>();

        internal AchievementCollection()
        {
        }

        public IEnumerator<Achievement> GetEnumerator()
        {
            return this.achievements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
