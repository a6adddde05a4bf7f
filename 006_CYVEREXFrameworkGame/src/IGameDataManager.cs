namespace CYVEREX.Framework.Game
{

    using System;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Serialization;

    /// <summary>
    /// Loads, manages and saves the game data, the player data, game states and further data files.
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
        /// Adds a file to be saved with the other managed files.
        /// </summary>
        /// <param name="data">The data object that shall be saved.</param>
        /// <param name="dataFileName">Name of the data file.</param>
        void AddDataFile([NotNull] ISerializable data, [NotNull] String dataFileName);

        /// <summary>
        /// Clears the player data and deletes all game states.
        /// </summary>
        void ClearPlayerData();

        /// <summary>
        /// Deletes all game states.
        /// </summary>
        void ClearGameState();

        /// <summary>
        /// Deletes one game state.
        /// </summary>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        void ClearGameState([NotNull] String gameStateFileName);

        /// <summary>
        /// Determines whether a game state exists with the specified game state file name.
        /// </summary>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        /// <returns><c>true</c> if a game state file exists; otherwise <c>false</c>.</returns>
        Boolean GameStateExists([NotNull] String gameStateFileName);

        /// <summary>
        /// Loads a data file and manages it from then on.
        /// </summary>
        /// <typeparam name="TData">The type of data object that shall be loaded.</typeparam>
        /// <param name="dataFileName">Name of the data file.</param>
        /// <returns>The loaded object, or <c>null</c> if the file does not exist.</returns>
        [CanBeNull]
        TData LoadDataFile<TData>([NotNull] String dataFileName)
            where TData : class, ISerializable, new();

        /// <summary>
        /// Loads the game data.
        /// </summary>
        void LoadGameData();

        /// <summary>
        /// Loads a game state.
        /// </summary>
        /// <typeparam name="TGameState">The type of the game state.</typeparam>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        /// <returns>The loaded game state object, or <c>null</c> if the game state file did not exist.</returns>
        [CanBeNull]
        TGameState LoadGameState<TGameState>([NotNull] String gameStateFileName)
            where TGameState : class, ISerializable, new();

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
        /// Removes a managed file and deletes it.
        /// </summary>
        /// <param name="dataFileName">Name of the data file.</param>
        void RemoveDataFile([NotNull] String dataFileName);

        /// <summary>
        /// Saves all managed data files.
        /// </summary>
        void Save();

        /// <summary>
        /// Saves a game state.
        /// </summary>
        /// <param name="gameState">State of the game.</param>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        void SaveGameState([NotNull] ISerializable gameState, [NotNull] String gameStateFileName);

        #endregion
    }

}
