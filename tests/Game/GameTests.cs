using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CYVEREX.Framework;
using CYVEREX.Framework.Audio;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Game;
using CYVEREX.Framework.Input;
using CYVEREX.Framework.Render;
using Dalvetra.TheTreasuresOfMontezuma.Gameplay;
using Dalvetra.TheTreasuresOfMontezuma.Gameplay.GameData;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using MontezumaGame = Dalvetra.TheTreasuresOfMontezuma.Game;

namespace Tests.Game
{
    using GameData = CYVEREX.Framework.Game.GameData;

    /// <summary>
    /// The real game, started once for the whole class (<c>Game</c>'s constructor registers process-wide value comparers, so
    /// a process holds one). The tests run in the order they are written; the last one disposes the game.
    /// </summary>
    [Collection(GameTestOrder.CollectionName)]
    [TestCaseOrderer("Tests.Game.GameTestOrder", "Tests")]
    public sealed class GameTests
    {
        private static MontezumaGame game;

        private static readonly Recorder Flurry = new Recorder();

        private static MontezumaGame Game
        {
            get
            {
                if (game == null)
                {
                    Trace.Listeners.Add(Flurry);
                    game = new MontezumaGame();
                    game.RunOneFrame();
                }

                return game;
            }
        }

        [Fact]
        public void StartsWithItsComponentsInOrderAndUpdatesAndDrawsTheScene()
        {
            Assert.Equal(
                new[] { typeof(InputComponent), typeof(AudioComponent), typeof(GameStateManager), typeof(SceneManagerComponent), typeof(RenderComponent) },
                Game.Components.Select(component => component.GetType()));
            Assert.NotNull(DataManager.GameData);
            Assert.NotNull(DataManager.PlayerData);

            var form = Field<GameScreenManager>("gameScreenManager").RootForm;
            int updates = 0, draws = 0;
            form.GetCommandBinding(GameCommands.UpdateCommand).PreviewExecuted += (sender, e) => updates++;
            form.GetCommandBinding(RenderCommands.RenderCommand).PreviewExecuted += (sender, e) => draws++;
            for (var i = 0; i < 3; i++)
            {
                Game.RunOneFrame();
            }

            Assert.True(form.IsInGame);
            Assert.Same(form.Parent, Field<InstanceContainer>("container").Resolve<ISceneManager>().Scenes.Single());
            Assert.True(updates >= 3, "updates: " + updates);
            Assert.Equal(3, draws);
        }

        [Fact]
        public void AnUpdateOrDrawErrorIsSwallowedTwiceAndRethrownTheThirdTimeInARow()
        {
            var failing = new FailingComponent(Game);
            Game.Components.Add(failing);
            try
            {
                foreach (var step in new[] { "Update", "Draw" })
                {
                    var run = (Action<GameTime>)Delegate.CreateDelegate(
                        typeof(Action<GameTime>), Game, typeof(MontezumaGame).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic));
                    var logged = step == "Update" ? "GameUpdateError" : "GameRenderError";
                    int loggedBefore = Flurry.Count(logged);

                    failing.Failing = step;
                    run(new GameTime());
                    run(new GameTime());
                    failing.Failing = null;
                    run(new GameTime());
                    failing.Failing = step;
                    run(new GameTime());
                    run(new GameTime());
                    var error = Assert.Throws<InvalidOperationException>(() => run(new GameTime()));

                    Assert.Equal(step, error.Message);
                    Assert.Equal(5, Flurry.Count(logged) - loggedBefore);
                    failing.Failing = null;
                    run(new GameTime());
                }
            }
            finally
            {
                Game.Components.Remove(failing);
            }
        }

        [Fact]
        public void APurchaseIsRecordedOnlyWhenTheRecordedTrialStateDiffersFromTheCurrentOne()
        {
            var gameData = DataManager.GameData;
            int purchases = Flurry.Count("GamePurchased");
            Assert.True(Guide.IsTrialMode);
            Assert.Equal(true, gameData.LastIsInTrialValue);

            try
            {
                // Recorded: trial; now: paid.
                Guide.SimulateTrialMode = false;
                Game.RunOneFrame();
                Assert.Equal(purchases + 1, Flurry.Count("GamePurchased"));
                Assert.Equal(false, gameData.LastIsInTrialValue);

                // Recorded: trial again; now: trial.
                gameData.LastIsInTrialValue = true;
                Guide.SimulateTrialMode = true;
                Game.RunOneFrame();
                Assert.Equal(purchases + 1, Flurry.Count("GamePurchased"));

                // Nothing recorded.
                gameData.LastIsInTrialValue = null;
                Guide.SimulateTrialMode = false;
                Game.RunOneFrame();
                Assert.Equal(purchases + 1, Flurry.Count("GamePurchased"));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                Game.RunOneFrame();
            }

            Assert.Equal(true, gameData.LastIsInTrialValue);
        }

        [Fact]
        public void ExitsCleanlyAndTheGameDataItSavesLoadsBack()
        {
            float musicVolume = new Random().Next(1, 1000) / 1000f;
            DataManager.GameData.MusicVolume = musicVolume;
            var form = Field<GameScreenManager>("gameScreenManager").RootForm;

            Game.Dispose();

            Assert.False(form.IsInGame);
            var loaded = new GameDataManager<GameData, MontezumaPlayerData>(new InstanceContainer());
            loaded.LoadGameData();
            Assert.Equal(musicVolume, loaded.GameData.MusicVolume);
            Assert.Equal(true, loaded.GameData.LastIsInTrialValue);
        }

        private static GameDataManager<GameData, MontezumaPlayerData> DataManager
        {
            get { return Field<GameDataManager<GameData, MontezumaPlayerData>>("gameDataManager"); }
        }

        private static T Field<T>(string name)
        {
            return (T)typeof(MontezumaGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
        }

        /// <summary>A component that throws from <c>Update</c> or <c>Draw</c> while <see cref="Failing"/> names it.</summary>
        private sealed class FailingComponent : DrawableGameComponent
        {
            public FailingComponent(Microsoft.Xna.Framework.Game game)
                : base(game)
            {
            }

            public string Failing { get; set; }

            public override void Update(GameTime gameTime)
            {
                this.ThrowIf("Update");
            }

            public override void Draw(GameTime gameTime)
            {
                this.ThrowIf("Draw");
            }

            private void ThrowIf(string step)
            {
                if (this.Failing == step)
                {
                    throw new InvalidOperationException(step);
                }
            }
        }

        /// <summary>Keeps the lines traced in the analytics session's category.</summary>
        private sealed class Recorder : TraceListener
        {
            private readonly List<string> lines = new List<string>();

            public int Count(string eventName)
            {
                lock (this.lines)
                {
                    return this.lines.Count(line => line.StartsWith(FlurrySession.Category + ": " + eventName, StringComparison.Ordinal));
                }
            }

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                lock (this.lines)
                {
                    this.lines.Add(message);
                }
            }
        }
    }
}
