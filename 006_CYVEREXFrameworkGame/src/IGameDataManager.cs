namespace CYVEREX.Framework.Game
{

    using System;

    using TalriTia.Net.Annotations;

    /// <summary>
    /// Loads, manages and saves the game data and the player data.
    /// </summary>
    public interface IGameDataManager
    {

        #region Public properties

        /// <summary>
        /// Gets the game data, or null until <see cref="LoadGameData" /> has run.
        /// </summary>
        GameData GameData { get; }

        /// <summary>
        /// Gets the player data, or null until <see cref="LoadPlayerData" /> has run.
        /// </summary>
        PlayerData PlayerData { get; }

        #endregion

        #region Public methods and operators

        /// <summary>
        /// Loads the game data.
        /// </summary>
        void LoadGameData();

        /// <summary>
        /// Loads the player data.
        /// </summary>
        void LoadPlayerData();

        /// <summary>
        /// Logs an error in a file.
        /// </summary>
        /// <param name="exception">The exception that occurred.</param>
        void LogError([NotNull] Exception exception);

        /// <summary>
        /// Saves all managed data files.
        /// </summary>
        void Save();

        #endregion
    }

}
