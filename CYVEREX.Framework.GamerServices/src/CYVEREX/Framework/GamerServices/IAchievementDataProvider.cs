namespace CYVEREX.Framework.GamerServices
{
    using TalriTia.Net.Annotations;

    /// <summary>
    /// Callback as used by <see cref="IAchievementDataProvider.AwardAchievement" />.
    /// </summary>
    /// <param name="achievementId">
    /// The achievement id.
    /// </param>
    /// <param name="failed">
    /// Was the awarding of the achievement successful?.
    /// </param>
    public delegate void AwardAchievementCallback(string achievementId, bool failed);

    /// <summary>
    /// Inteface to handle achievements.
    /// </summary>
    public interface IAchievementDataProvider
    {
        /// <summary>
        /// Awards the achievement. Has no effect when <paramref name="achievementId" /> does not refer to a valid achievement.
        /// </summary>
        /// <param name="achievementId">
        /// The achievement id.
        /// </param>
        /// <param name="callback">
        /// The callback is invoked when the achievement is awarded.
        /// </param>
        void AwardAchievement([NotNull] string achievementId, [NotNull] AwardAchievementCallback callback);

        /// <summary>
        /// Gets a collection with all achievements.
        /// </summary>
        /// <param name="callback">
        /// The callback is invoked when the collection is filled with achievements.
        /// </param>
        void GetAchievements([NotNull] SynchronizeAchievementsCallback callback);
    }
}
