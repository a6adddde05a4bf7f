namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay.Resources
{
    /// <summary>
    /// Provides the fixed names and numbers the game is set up with.
    /// </summary>
    public static class NameProvider
    {
        #region Constants

        /// <summary>
        /// The name of the sound effect category that every sound effect plays in by default.
        /// </summary>
        public const string SfsCategory = "SoundEffects";

        /// <summary>
        /// The content root: the folder of the game's <c>.xnb</c> files, beside the program.
        /// </summary>
        public const string RootDirectory = "Content";

        /// <summary>
        /// The number of entries on a page of each of the game's leaderboards.
        /// </summary>
        public const int LeaderboardEntriesPerPage = 10;

        #endregion
    }
}
