namespace Tests.GameData
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using CYVEREX.Framework.GamerServices;
    using Xunit;

    /// <summary>
    /// Achievements through the desktop build's <see cref="QueuedAchievementProvider" /> and their saved <see cref="AchievementState" />.
    /// </summary>
    public sealed class AchievementTests
    {
        [Fact]
        public void AwardedAchievementIsEarnedOnceSynchronizesAndSurvivesTheSavedState()
        {
            var awarded = new List<string>();
            var provider = new QueuedAchievementProvider(new[] { "first", "second" }, awarded.Add, true);
            var confirmed = new List<string>();
            ICollection<AchievementInfo> synchronized = null;

            provider.AwardAchievement("first", (key, failed) => confirmed.Add(failed ? "failed" : key));
            provider.GetAchievements((achievements, failed) => synchronized = achievements);
            Assert.Empty(confirmed);
            Assert.Null(synchronized);

            provider.ExecutePendingActions();
            Assert.Equal(new[] { "first" }, confirmed);
            Assert.Equal(new[] { "first" }, awarded);
            AchievementInfo first = synchronized.Single(a => a.Key == "first");
            Assert.True(first.IsEarned);
            Assert.False(synchronized.Single(a => a.Key == "second").IsEarned);

            int changes = 0;
            first.IsEarnedChanged += (sender, e) => changes++;
            provider.AwardAchievement("first", (key, failed) => confirmed.Add(key));
            provider.ExecutePendingActions();
            Assert.Equal(0, changes);
            Assert.Throws<InvalidOperationException>(() => provider.AwardAchievement("unknown", (key, failed) => { }));

            first.EarnedDateTime = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            var state = new AchievementState
                {
                    Achievements = new Collection<AchievementInfo>(synchronized.ToList()),
                    AchievementKeys = new Collection<string> { "first", "second" }
                };
            var stream = new MemoryStream();
            state.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new AchievementState();
            read.Deserialize(new BinaryReader(stream));

            Assert.Equal(new[] { "first", "second" }, read.AchievementKeys);
            Assert.Equal(new[] { "first", "second" }, read.Achievements.Select(a => a.Key));
            Assert.Equal(new[] { true, false }, read.Achievements.Select(a => a.IsEarned));
            Assert.Equal(first.EarnedDateTime, read.Achievements[0].EarnedDateTime);
            Assert.Equal(stream.Length, stream.Position);
        }
    }
}
