using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CYVEREX.Framework;
using CYVEREX.Framework.Audio;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Game;
using CYVEREX.Framework.GamerServices;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;
using CYVEREX.Framework.UI.Managers;
using CYVEREX.Framework.UI.Templates;
using Dalvetra.TheTreasuresOfMontezuma.Gameplay;
using Dalvetra.TheTreasuresOfMontezuma.Gameplay.GameData;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Tests.Audio;
using Tests.Render;
using Xunit;
using MontezumaGame = Dalvetra.TheTreasuresOfMontezuma.Game;

namespace Tests.Game
{
    using GameData = CYVEREX.Framework.Game.GameData;
    using Texture = CYVEREX.Framework.Render.Assets.Texture;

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
                    Action<GameTime> run = Step(step);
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
        public void TheLeaderboardServicesGetTheirTopPagesAndPageThroughTheSimulatedBoard()
        {
            var container = Field<InstanceContainer>("container");
            LeaderboardServiceBase[] services =
                {
                    container.Resolve<CampaignLeaderboardService>(), container.Resolve<ArcadeLeaderboardService>(), container.Resolve<EndlessLeaderboardService>()
                };

            // The simulated board holds 100 entries; rank r scores (100 - r) * 10.
            foreach (LeaderboardServiceBase service in services)
            {
                service.GetTopRecordsPage();
                Assert.Equal(ServiceState.Ready, service.State);
                Assert.Equal(Enumerable.Range(0, 10).Select(rank => (100 - rank) * 10L), service.CurrentPageEntries.Select(e => e.Score));
                Assert.False(service.CanPageUp);
                Assert.True(service.CanPageDown);
            }

            LeaderboardServiceBase campaign = services[0];
            for (int page = 1; page < 10; page++)
            {
                campaign.PageDown();
                Assert.Equal((100 - page * 10) * 10L, campaign.CurrentPageEntries[0].Score);
                Assert.True(campaign.CanPageUp);
            }

            Assert.False(campaign.CanPageDown);
            campaign.PageUp();
            Assert.Equal(200L, campaign.CurrentPageEntries[0].Score);
            Assert.True(campaign.CanPageDown);
        }

        [Fact]
        public void AnAwardedAchievementIsEarnedSynchronizesAndIsStillEarnedOverTheSavedGameData()
        {
            var service = Field<InstanceContainer>("container").Resolve<AchievementService>();
            var confirmed = new List<string>();

            service.AwardAchievement("Achievement1", (key, failed) => confirmed.Add(key + (failed ? " failed" : string.Empty)));
            Assert.Equal(new[] { "Achievement1" }, confirmed);
            Assert.Throws<InvalidOperationException>(() => service.AwardAchievement("Unknown", (key, failed) => confirmed.Add(key)));
            Assert.Single(confirmed);
            Assert.True(Earned(service)["Achievement1"]);
            Assert.Equal(ServiceState.Ready, service.State);

            using (var restarted = new AchievementService(
                new GameDataManager<GameData, MontezumaPlayerData>(new InstanceContainer()), Field<GameStateManager>("gameStateManager")))
            {
                Dictionary<string, bool> earned = Earned(restarted);
                Assert.True(earned["Achievement1"]);
                Assert.Equal(3, earned.Count);
            }
        }

        [Fact]
        public void MessageBoxesQueuedOnTheGuideHelperAreShownOneAtATimeAsTheGameUpdates()
        {
            var guide = Field<InstanceContainer>("container").Resolve<IGuideHelper>();
            var shown = new List<object>();
            guide.ShowMessageBox("title", "text", new[] { "OK" }, (button, state) => shown.Add(state), MessageBoxIcon.None, 0, 1);
            guide.ShowMessageBox("title", "text", new[] { "OK" }, (button, state) => shown.Add(state), MessageBoxIcon.None, 0, 2);

            Step("Update")(new GameTime());
            Assert.Equal(new object[] { 1 }, shown);
            Step("Update")(new GameTime());
            Assert.Equal(new object[] { 1, 2 }, shown);
        }

        [Fact]
        public void TheClickSoundOfAButtonOfTheDefaultTemplatePlaysAtFullVolumeWhileNoneIsSaved()
        {
            var container = Field<InstanceContainer>("container");
            var form = Field<GameScreenManager>("gameScreenManager").RootForm;
            Assert.True(float.IsNaN(DataManager.GameData.SoundEffectsVolume));
            Button button = new TextButtonTemplate { Text = "Play" }.Build(container);
            form.AddChildren(button);
            try
            {
                Game.RunOneFrame();
                button.State = CommonVisualState.Down;

                Sound click = button.Functionalities.OfType<SoundEmitter>().Single().SoundEffects.Single();
                Assert.Equal(SoundState.Playing, click.State);
                Assert.Equal(1.0f, AudioTests.VolumeOf(container, click));
            }
            finally
            {
                form.Children.Remove(button);
            }
        }

        [Fact]
        public void ASpriteRemovedFromTheSceneIsGoneFromTheScreenOnTheNextFrame()
        {
            var container = Field<InstanceContainer>("container");
            var texture = new Texture2D(Game.GraphicsDevice, 10, 10);
            texture.SetData(Enumerable.Repeat(Color.Red, 100).ToArray());
            SpriteRenderer sprite = container.Resolve<SpriteRenderer, Texture>(container.Resolve<Texture, Texture2D>(texture));
            sprite.LayerId = GameScreenManager.ScreenLayerId;
            sprite.Position = new Vector2(100, 200);
            var scene = (GameObject)Field<GameScreenManager>("gameScreenManager").RootForm.Parent;
            var screen = new ScreenReader(Game);
            Game.Components.Add(screen);
            try
            {
                scene.Functionalities.Add(sprite);
                Game.RunOneFrame();
                Assert.Equal(new Rectangle(100, 200, 10, 10), screen.Pixels.Drawn(Color.Black));
                Assert.Equal(100, screen.Pixels.Count(new Rectangle(100, 200, 10, 10), Color.Red));

                scene.Functionalities.Remove(sprite);
                Game.RunOneFrame();
                Assert.Equal(Rectangle.Empty, screen.Pixels.Drawn(Color.Black));
            }
            finally
            {
                Game.Components.Remove(screen);
                texture.Dispose();
            }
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

        /// <summary>The game's own <c>Update</c> or <c>Draw</c>, one step of it without the frame around it.</summary>
        private static Action<GameTime> Step(string name)
        {
            return (Action<GameTime>)Delegate.CreateDelegate(
                typeof(Action<GameTime>), Game, typeof(MontezumaGame).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic));
        }

        /// <summary>Synchronizes the service's achievements and gives whether each is earned, by key.</summary>
        private static Dictionary<string, bool> Earned(AchievementService service)
        {
            ICollection<AchievementInfo> achievements = null;
            service.GetAchievements((list, failed) => achievements = failed ? null : list);
            return achievements.ToDictionary(a => a.Key, a => a.IsEarned);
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

        /// <summary>Reads the back buffer once the game's own drawing is done.</summary>
        private sealed class ScreenReader : DrawableGameComponent
        {
            public ScreenReader(Microsoft.Xna.Framework.Game game)
                : base(game)
            {
                this.DrawOrder = int.MaxValue;
            }

            public Pixels Pixels { get; private set; }

            public override void Draw(GameTime gameTime)
            {
                PresentationParameters parameters = this.GraphicsDevice.PresentationParameters;
                var data = new Color[parameters.BackBufferWidth * parameters.BackBufferHeight];
                this.GraphicsDevice.GetBackBufferData(data);
                this.Pixels = new Pixels(data, parameters.BackBufferWidth);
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
