namespace CYVEREX.Framework.Game
{

    using System;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Serialization;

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
        /// Adds a data file that <see cref="Save" /> writes from now on.
        /// </summary>
        /// <param name="data">The data object to save.</param>
        /// <param name="dataFileName">Name of the data file.</param>
        void AddDataFile([NotNull] ISerializable data, [NotNull] String dataFileName);

        /// <summary>
        /// Loads a data file, or gives null when it was neither added nor saved before.
        /// </summary>
        /// <typeparam name="TData">The type of the data object.</typeparam>
        /// <param name="dataFileName">Name of the data file.</param>
        /// <returns>The data object, or null.</returns>
        [CanBeNull]
        TData LoadDataFile<TData>([NotNull] String dataFileName)
            where TData : class, ISerializable, new();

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
