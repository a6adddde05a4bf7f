namespace Tests.GameData
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.IsolatedStorage;
    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Game;
    using CYVEREX.Framework.Serialization;
    using Xunit;
    using GameData = CYVEREX.Framework.Game.GameData;

    /// <summary>
    /// Saves and loads through <see cref="GameDataManager{TGameData, TPlayerData}" /> in the test host's isolated store.
    /// </summary>
    public sealed class GameDataManagerTests : IDisposable
    {
        public GameDataManagerTests()
        {
            ClearStore();
        }

        public void Dispose()
        {
            ClearStore();
        }

        [Fact]
        public void SavedDataLoadsBackEqualInANewManager()
        {
            var manager = NewManager();
            manager.LoadGameData();
            manager.LoadPlayerData();
            manager.GameData.MusicVolume = 0.25f;
            manager.GameData.LastIsInTrialValue = false;
            manager.PlayerData.Level = 7;
            manager.AddDataFile(new Counter { Value = 3 }, "Counter.dat");
            // Saved before any game state, so the player file's folder is not there yet.
            manager.Save();
            manager.SaveGameState(new Counter { Value = 42 }, "level1");

            var loaded = NewManager();
            loaded.LoadGameData();
            loaded.LoadPlayerData();

            Assert.Equal(0.25f, loaded.GameData.MusicVolume);
            Assert.False(loaded.GameData.LastIsInTrialValue);
            Assert.Null(loaded.GameData.RunUnderALockedScreen);
            Assert.Equal(7, loaded.PlayerData.Level);
            Assert.Equal(3, loaded.LoadDataFile<Counter>("Counter.dat").Value);
            Assert.True(loaded.GameStateExists("level1"));
            Assert.Equal(42, loaded.LoadGameState<Counter>("level1").Value);
        }

        [Fact]
        public void MissingFilesGiveFreshObjectsThatTheNextSaveWrites()
        {
            var manager = NewManager();
            manager.LoadGameData();
            manager.LoadPlayerData();

            Assert.True(float.IsNaN(manager.GameData.MusicVolume));
            Assert.Equal(0, manager.PlayerData.Level);
            Assert.Null(manager.LoadDataFile<Counter>("Counter.dat"));
            Assert.Null(manager.LoadGameState<Counter>("level1"));
            Assert.Throws<InvalidOperationException>(() => manager.AddDataFile(new Counter(), "GameData.xml"));

            manager.PlayerData.Level = 2;
            manager.Save();
            var loaded = NewManager();
            loaded.LoadPlayerData();
            Assert.Equal(2, loaded.PlayerData.Level);
        }

        [Fact]
        public void ClearingGameStatesRemovesThem()
        {
            var manager = NewManager();
            manager.LoadPlayerData();
            manager.PlayerData.Level = 5;
            manager.SaveGameState(new Counter { Value = 1 }, "a");
            manager.SaveGameState(new Counter { Value = 2 }, "b");

            manager.ClearGameState("a");
            Assert.False(manager.GameStateExists("a"));
            Assert.True(manager.GameStateExists("b"));

            manager.ClearPlayerData();
            Assert.False(manager.GameStateExists("b"));
            Assert.Null(manager.LoadGameState<Counter>("b"));
            Assert.Equal(0, manager.PlayerData.Level);
        }

        [Fact]
        public void LogErrorAppendsEachReportWithItsFullDate()
        {
            var manager = NewManager();
            manager.LogError(new InvalidOperationException("first", new ArgumentException("inner")));
            manager.LogError(new InvalidOperationException("second"));

            string log;
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(storage.OpenFile("Data.ErrorLog.txt", FileMode.Open)))
            {
                log = reader.ReadToEnd();
            }

            Assert.Contains("first", log);
            Assert.Contains("inner", log);
            Assert.Contains("second", log);
            string[] lines = log.Split('\n');
            int dates = 0;
            foreach (string line in lines)
            {
                if (line.StartsWith("Zeitpunkt: ", StringComparison.Ordinal))
                {
                    // The long date with short time ("f") pattern of the invariant culture.
                    DateTime.ParseExact(line.Substring(11).TrimEnd('\r'), "f", CultureInfo.InvariantCulture);
                    dates++;
                }
            }

            Assert.Equal(2, dates);
        }

        private static GameDataManager<GameData, TestPlayerData> NewManager()
        {
            return new GameDataManager<GameData, TestPlayerData>(new InstanceContainer());
        }

        private static void ClearStore()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                storage.Remove();
            }
        }

        public sealed class TestPlayerData : PlayerData
        {
            public int Level { get; set; }

            public override void Clear()
            {
                this.Level = 0;
            }

            public override void Serialize(BinaryWriter binaryWriter)
            {
                binaryWriter.Write(this.Level);
            }

            public override void Deserialize(BinaryReader binaryReader)
            {
                this.Level = binaryReader.ReadInt32();
            }
        }

        public sealed class Counter : ISerializable
        {
            public int Value { get; set; }

            public void Serialize(BinaryWriter binaryWriter)
            {
                binaryWriter.Write(this.Value);
            }

            public void Deserialize(BinaryReader binaryReader)
            {
                this.Value = binaryReader.ReadInt32();
            }
        }
    }
}
