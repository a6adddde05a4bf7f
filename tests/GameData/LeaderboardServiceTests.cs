namespace Tests.GameData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVEREX.Framework.Game;
    using CYVEREX.Framework.GamerServices;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Xunit;
    using LeaderboardEntry = CYVEREX.Framework.GamerServices.LeaderboardEntry;

    /// <summary>
    /// A <see cref="LeaderboardServiceBase" /> as a game derives it, on the desktop build's simulated board.
    /// </summary>
    public sealed class LeaderboardServiceTests
    {
        [Fact]
        public void SimulatedBoardGivesTopAndUserPagesAndPagesAcrossFetches()
        {
            // 150 entries, the user at rank 120, 30 per page; the service fetches 100 entries at a time.
            var board = new Board(new TrialState(), 30, 150, 120);

            board.GetTopRecordsPage();
            AssertPage(board, 0, 30);
            Assert.False(board.CanPageUp);
            Assert.True(board.CanPageDown);

            board.PageDown();
            AssertPage(board, 30, 30);
            Assert.True(board.CanPageUp);
            board.PageDown();
            AssertPage(board, 60, 30);

            // Fetches the rest; the last ten cached entries go in front of it.
            board.PageDown();
            AssertPage(board, 90, 30);
            Assert.True(board.CanPageDown);
            board.PageDown();
            AssertPage(board, 120, 30);
            Assert.True(board.IsCurrentUserVisible);
            Assert.False(board.CanPageDown);

            board.PageUp();
            AssertPage(board, 90, 30);
            Assert.True(board.CanPageUp);
            board.PageUp();
            AssertPage(board, 70, 30);
            Assert.True(board.CanPageDown);

            board.GetCurrentUserStatsPage();
            AssertPage(board, 105, 30);
            Assert.True(board.IsCurrentUserVisible);
            Assert.Equal(ServiceState.Ready, board.State);
        }

        [Fact]
        public void PostedScoreShowsWhenPaidAndIsRefusedInTrial()
        {
            // Three entries scoring 30, 20 and 10, the last one the user's.
            var board = new Board(new TrialState(), 10, 3, 2);

            // The stand-in answers trial.
            board.PostScore(500);
            board.GetCurrentUserStatsPage();
            Assert.Equal(10, board.CurrentPageEntries.Single(e => e.IsCurrentGamerEntry).Score);

            bool wasTrial = Guide.IsTrialMode;
            Guide.SimulateTrialMode = false;
            try
            {
                board.PostScore(25);
                board.GetCurrentUserStatsPage();
                Assert.Equal(new long[] { 30, 25, 20 }, board.CurrentPageEntries.Select(e => e.Score));
                Assert.True(board.CurrentPageEntries[1].IsCurrentGamerEntry);

                board.PostScore(5);
                board.PostScore(500);
                board.GetCurrentUserStatsPage();
            }
            finally
            {
                Guide.SimulateTrialMode = wasTrial;
            }

            Assert.Equal(new long[] { 500, 30, 20 }, board.CurrentPageEntries.Select(e => e.Score));
            Assert.True(board.CurrentPageEntries[0].IsCurrentGamerEntry);
        }

        /// <summary>
        /// Checks the page against the simulated board, where rank r scores (150 - r) * 10.
        /// </summary>
        private static void AssertPage(Board board, int firstRank, int count)
        {
            Assert.Equal(count, board.CurrentPageEntries.Count);
            Assert.Equal((150 - firstRank) * 10L, board.CurrentPageEntries[0].Score);
            Assert.Equal(board.CurrentPageEntries.Any(e => e.IsCurrentGamerEntry), board.IsCurrentUserVisible);
        }

        /// <summary>
        /// The trial state as a game reports it: the stand-in's.
        /// </summary>
        private sealed class TrialState : IGameStateManager
        {
            public event EventHandler IsTrialModeUpdated;

            public bool IsInTrialMode
            {
                get { return Guide.IsTrialMode; }
            }
        }

        private sealed class Board : LeaderboardServiceBase
        {
            private readonly int numberOfEntries;

            private readonly int? playerEntryIndex;

            public Board(IGameStateManager gameStateManager, int entriesPerPage, int numberOfEntries, int? playerEntryIndex)
                : base(PlayerIndex.One, gameStateManager)
            {
                this.numberOfEntries = numberOfEntries;
                this.playerEntryIndex = playerEntryIndex;
                this.Initialize(entriesPerPage, 0, LeaderboardKey.BestScoreLifeTime);
            }

            public void PostScore(long score)
            {
                this.UpdateLeaderboard(score, LeaderboardOutcome.Win);
            }

            protected override int GetSimulatedNumberOfEntries()
            {
                return this.numberOfEntries;
            }

            protected override int? GetSimulatedPlayerEntryIndex()
            {
                return this.playerEntryIndex;
            }
        }
    }
}
