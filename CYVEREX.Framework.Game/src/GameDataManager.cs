namespace CYVEREX.Framework.Game
{

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Text;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Serialization;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    /// Used to load, manage and save game and player <see cref="Data" />.
    /// </summary>
    /// <typeparam name="TGameData">The type of the game data.</typeparam>
    /// <typeparam name="TPlayerData">The type of the player data.</typeparam>
    public sealed class GameDataManager<TGameData, TPlayerData> : IGameDataManager
        where TGameData : GameData, new()
        where TPlayerData : PlayerData, new()
    {

        #region Fields

        private readonly String applicationNamespace;

        private readonly Dictionary<String, ISerializable> files = new Dictionary<String, ISerializable>();

        private TGameData gameData;

        private TPlayerData playerData;

        #endregion

        public GameDataManager([NotNull] IInstanceContainer instanceResolver)
        {
            this.applicationNamespace = "Data";
            // The factories read the property when resolved, not now. Resolving before
            // LoadGameData or LoadPlayerData yields null, and resolving afterwards yields the
            // loaded instance.
            instanceResolver.RegisterType(r => this.GameData);
            // When TGameData is a subclass, the same instance is also registered under the base
            // type, so consumers asking for GameData share it. When the types are equal, this
            // would register the same type twice.
            if (typeof(TGameData) != typeof(GameData))
            {
                instanceResolver.RegisterType<GameData>(r => GameData);
            }

            instanceResolver.RegisterType(r => this.PlayerData);
            if (typeof(TPlayerData) != typeof(PlayerData))
            {
                instanceResolver.RegisterType<PlayerData>(r => PlayerData);
            }
        }

        #region Public properties

        /// <summary>
        /// Gets the game data.
        /// </summary>
        /// <value>The game data.</value>
        [NotNull]
        public TGameData GameData
        {
            get
            {
                return this.gameData;
            }
        }

        private void SetGameData(TGameData value)
        {
            gameData = value;
        }

        /// <summary>
        /// Gets the player data.
        /// </summary>
        /// <value>The player data.</value>
        [NotNull]
        public TPlayerData PlayerData
        {
            get
            {
                return this.playerData;
            }
        }

        private void SetPlayerData(TPlayerData value)
        {
            playerData = value;
        }

        /// <summary>
        /// The explicit interface members expose the typed data through the base types.
        /// </summary>
        GameData IGameDataManager.GameData
        {
            get
            {
                return GameData;
            }
        }

        PlayerData IGameDataManager.PlayerData
        {
            get
            {
                return PlayerData;
            }
        }

        #endregion

        #region Public methods and operators

        /// <summary>
        /// Adds a file to be managed by the <see cref="GameDataManager{TGameData, TPlayerData}" />
        /// .
        /// </summary>
        /// <param name="data">The data object that shall be saved..</param>
        /// <param name="dataFileName">Name of the data file.</param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown when dataFileName equals "GameData.xml" or the result of
        /// <see cref="GetPlayerDataFileName" />.</exception>
        public void AddDataFile(ISerializable data, String dataFileName)
        {
            AssertDataFileName(dataFileName);
            RegisterFile(data, dataFileName);
        }

        /// <summary>
        /// Clears the player data.
        /// </summary>
        public void ClearPlayerData()
        {
            // The saved game states are deleted from storage immediately. The player data is only
            // cleared in memory and stays on storage until the next Save.
            ClearGameState();
            PlayerData.Clear();
        }

        /// <summary>
        /// Clears the game state.
        /// </summary>
        public void ClearGameState()
        {
            String folder = GetGameStateFolder();

            if (FolderExists(folder))
            {
                DeleteFolder(folder);
            }
        }

        /// <summary>
        /// Clears the game state.
        /// </summary>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        public void ClearGameState(String gameStateFileName)
        {
            String folder = GetGameStateFolder();
            if (!FolderExists(folder))
            {
                return;
            }

            // Only the named file is deleted. The folder and the other states remain.
            gameStateFileName = Path.Combine(folder, gameStateFileName);
            if (!FileExists(gameStateFileName))
            {
                return;
            }

            DeleteFile(gameStateFileName);
        }

        /// <summary>
        /// Loads an data file.
        /// </summary>
        /// <typeparam name="TData">The type of data object that shall be loaded.</typeparam>
        /// <param name="dataFileName">Name of the data file.</param>
        /// <returns>An instance of the specified type.</returns>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown when dataFileName equals "GameData.xml" or the result of
        /// <see cref="GetPlayerDataFileName" />.</exception>
        public TData LoadDataFile<TData>(String dataFileName)
            where TData : class, ISerializable, new()
        {
            AssertDataFileName(dataFileName);

            return LoadData<TData>(dataFileName);
        }

        /// <summary>
        /// Logs an error in a file.
        /// </summary>
        /// <param name="exception">The exception that occurred.</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "As designed.")]
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:Dispose objects before losing scope",
            Justification = "As designed.")]
        public void LogError(Exception exception)
        {
            String fileName = "Data.ErrorLog.txt";
            var text = new StringBuilder();
            DateTime now = DateTime.Now;
            CultureInfo culture = CultureInfo.InvariantCulture;
            text.AppendLine("vvvvvvvvvvvvvvvvvvvvvvvvv Device Error vvvvvvvvvvvvvvvvvvvvvvvvv");
            text.AppendFormat(culture, "Zeitpunkt: {0:f}", now);
            text.AppendLine();
            text.AppendLine("vvvvvvvvvvvvvvvvvvvvvvvvv Device Error vvvvvvvvvvvvvvvvvvvvvvvvv");
            text.AppendLine();
            // Walks the whole inner exception chain, writing the message and stack trace of each
            // level.
            while (exception != null)
            {
                text.AppendLine("Exception Message:");
                text.AppendLine(exception.Message);
                text.AppendLine();
                text.AppendLine("Exception Stacktrace:");
                text.AppendLine(exception.StackTrace);
                text.AppendLine();
                if (exception.InnerException != null)
                {
                    text.AppendLine("Inner Exception:");
                    text.AppendLine();
                }

                exception = exception.InnerException;
            }

            try
            {
                using (
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Append keeps earlier reports, so the log grows with every call.
                    using (var stream = storage.OpenFile(fileName, FileMode.Append))
                    using (var output = new StreamWriter(stream))
                    {
                        output.Write(text.ToString());
                    }
                }
            }
            catch
            {
                // Nothing can be done here
            }
        }

        /// <summary>
        /// Removes a managed file from the <see cref="GameDataManager{TGameData, TPlayerData}" />
        /// .
        /// </summary>
        /// <param name="dataFileName">Name of the data file.</param>
        public void RemoveDataFile(String dataFileName)
        {
            // Only registered names are removed. An unregistered name leaves storage untouched,
            // while a registered one is deleted from storage at once, not at the next Save.
            if (!this.files.ContainsKey(dataFileName))
            {
                return;
            }

            this.files.Remove(dataFileName);
            DeleteFile(dataFileName);
        }

        /// <summary>
        /// Loads the game data.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "The application must work in any case and we cannot handle exceptions here.")]
        public void LoadGameData()
        {
            String fileName = "GameData.xml";
            TGameData value = LoadData<TGameData>(fileName);
            // A missing file gets a fresh instance, and registering it means the next Save creates
            // the file.
            if (value == null)
            {
                value = new TGameData();
                RegisterFile(value, fileName);
            }

            SetGameData(value);
        }

        /// <summary>
        /// Determines whether a game state exists with the specified game state file name.
        /// </summary>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        /// <returns><c>true</c> if a game state file exists; otherwise <c>false</c>.</returns>
        public Boolean GameStateExists([NotNull]
        String gameStateFileName)
        {
            String folder = GetGameStateFolder();
            if (!FolderExists(folder))
            {
                return false;
            }

            gameStateFileName = Path.Combine(folder, gameStateFileName);
            return FileExists(gameStateFileName);
        }

        /// <summary>
        /// Loads the game state.
        /// </summary>
        /// <typeparam name="TGameState">The type of the game state.</typeparam>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        /// <returns>The loaded game state object, or <c>null</c> if the game state file did not exist.</returns>
        public TGameState LoadGameState<TGameState>(String gameStateFileName)
            where TGameState : class, ISerializable, new()
        {
            String folder = GetGameStateFolder();
            if (!FolderExists(folder))
            {
                // The class constraint makes default(TGameState) null.
                return default(TGameState);
            }

            gameStateFileName = Path.Combine(folder, gameStateFileName);
            if (!FileExists(gameStateFileName))
            {
                return default(TGameState);
            }

            // Game states are never registered, so each call reads a new instance from storage. As
            // in LoadData, a failed read returns a partly filled object.
            var state = new TGameState();
            DeserializeData(state, gameStateFileName);
            return state;
        }

        /// <summary>
        /// Loads the player data.
        /// </summary>
        public void LoadPlayerData()
        {
            String fileName = GetPlayerDataFileName(this.applicationNamespace);
            TPlayerData value = LoadData<TPlayerData>(fileName);
            if (value == null)
            {
                value = new TPlayerData();
                RegisterFile(value, fileName);
            }

            SetPlayerData(value);
        }

        /// <summary>
        /// Saves all managed data files.
        /// </summary>
        public void Save()
        {
            // Every registered file is rewritten, and FileMode.Create truncates it first. Game
            // state files are not registered, so they are written only by SaveGameState.
            // The player data lies in the namespace folder, which must exist before it is written.
            if (!FolderExists(this.applicationNamespace))
            {
                CreateFolder(this.applicationNamespace);
            }

            foreach (KeyValuePair<String, ISerializable> pair in this.files)
            {
                SerializeData(pair.Value, pair.Key);
            }
        }

        /// <summary>
        /// Saves a game state.
        /// </summary>
        /// <param name="gameState">State of the game.</param>
        /// <param name="gameStateFileName">Name of the game state file.</param>
        public void SaveGameState(ISerializable gameState, String gameStateFileName)
        {
            String folder = GetGameStateFolder();

            // OpenFile fails when the folder is missing, so it is created before the file is
            // written.
            if (!FolderExists(folder))
            {
                CreateFolder(folder);
            }

            // For example, "level1" becomes "Data\GameState\level1".
            gameStateFileName = Path.Combine(folder, gameStateFileName);
            SerializeData(gameState, gameStateFileName);
        }

        #endregion

        private static void DeleteFolder([NotNull] String folder)
        {
            try
            {
                using (
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(folder))
                    {
                        // DeleteDirectory only removes an empty folder, so its files go first.
                        foreach (String fileName in storage.GetFileNames(Path.Combine(folder, "*")))
                        {
                            storage.DeleteFile(Path.Combine(folder, fileName));
                        }

                        storage.DeleteDirectory(folder);
                    }
                }
            }
            catch
            {
                // Nothing can be done here
            }
        }

        private static void DeleteFile([NotNull] String fileName)
        {
            try
            {
                using (
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.FileExists(fileName))
                    {
                        storage.DeleteFile(fileName);
                    }
                }
            }
            catch
            {
                // Nothing can be done here
            }
        }

        [NotNull]
        private static String GetPlayerDataFileName([NotNull] String applicationNamespace)
        {
            // For example, "Data" gives "Data\Player.xml" (the platform's separator). Game data stays
            // at the storage root as "GameData.xml".
            return Path.Combine(applicationNamespace, "Player.xml");
        }

        /// <summary>
        /// Unlike the other helpers, this does not catch, so storage errors reach the caller.
        /// </summary>
        private static Boolean FolderExists([NotNull] String folder)
        {
            using (
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return storage.DirectoryExists(folder);
            }
        }

        /// <summary>
        /// Storage errors propagate here as well.
        /// </summary>
        private static Boolean FileExists([NotNull] String fileName)
        {
            using (
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return storage.FileExists(fileName);
            }
        }

        private static void DeserializeData([NotNull] ISerializable data, [NotNull] String fileName)
        {
            try
            {
                using (
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                using (var reader = new BinaryReader(storage.OpenFile(fileName, FileMode.Open)))
                {
                    data.Deserialize(reader);
                }
            }
            catch
            {
                // Nothing can be done here
            }
        }

        private static void SerializeData([NotNull] ISerializable data, [NotNull] String fileName)
        {
            try
            {
                using (
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                using (var writer = new BinaryWriter(storage.OpenFile(fileName, FileMode.Create)))
                {
                    data.Serialize(writer);
                }
            }
            catch
            {
                // Nothing can be done here
            }
        }

        private static void CreateFolder([NotNull] String folder)
        {
            try
            {
                using (
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    storage.CreateDirectory(folder);
                }
            }
            catch
            {
                // Nothing can be done here
            }
        }

        [NotNull]
        private String GetGameStateFolder()
        {
            // All game states share this one folder, which ClearGameState deletes as a whole.
            return Path.Combine(this.applicationNamespace, "GameState");
        }

        private void AssertDataFileName([NotNull] String dataFileName)
        {
            // The comparison is ordinal and case-sensitive. With the "Data" namespace the reserved
            // names are "GameData.xml" and "Data\Player.xml", so "gamedata.xml" passes.
            if (dataFileName == "GameData.xml" || dataFileName == GetPlayerDataFileName(this.applicationNamespace))
            {
                throw new InvalidOperationException(
                    "dataFileName cannot equal the name of the game data or the player data file.");
            }
        }

        private void RegisterFile([NotNull] ISerializable data, [NotNull] String fileName)
        {
            // Dictionary.Add throws ArgumentException on a duplicate name. Adding a file that was
            // already loaded or added fails instead of replacing it.
            this.files.Add(fileName, data);
        }

        [CanBeNull]
        private TData LoadData<TData>([NotNull] String fileName)
            where TData : class, ISerializable, new()
        {
            ISerializable data;
            // Registered files come first, so a name that is already managed returns the same
            // instance that Save writes, without reading storage again. If that instance was
            // registered under a different type, the cast throws InvalidCastException.
            if (this.files.TryGetValue(fileName, out data))
            {
                return (TData)data;
            }

            if (FileExists(fileName))
            {
                data = new TData();
                // DeserializeData swallows read errors. A corrupt or short file still yields a
                // partly filled instance, and it is registered and returned like a good one.
                DeserializeData(data, fileName);
                this.files.Add(fileName, data);

                return (TData)data;
            }

            // A missing file is not registered here. LoadDataFile then returns null, and the
            // caller must AddDataFile a new instance for it to be saved.
            return default(TData);
        }
    }

}
