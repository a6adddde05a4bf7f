using System.Collections.Generic;
using CYVEREX.Framework;
using CYVEREX.Framework.Templates;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Framework004Core
{
    public class StateManagerTests
    {
        public enum Mode
        {
            Idle,
            Pressed
        }

        private sealed class Playback : IPlayback
        {
            private readonly string name;
            private readonly List<string> log;

            public Playback(string name, List<string> log, bool needsUpdate = false)
            {
                this.name = name;
                this.log = log;
                this.NeedsUpdate = needsUpdate;
            }

            public bool NeedsUpdate { get; }

            public bool PlayedOnStateChangesOnly => false;

            public void Play() => this.log.Add("play " + this.name);

            public void Stop() => this.log.Add("stop " + this.name);

            public void Update(GameTime gameTime) => this.log.Add("update " + this.name);
        }

        [Fact]
        public void StateChangeStopsTheOldPlaybacksAndPlaysTheNewOnes()
        {
            var log = new List<string>();
            var scene = new LoggingObject("scene", new List<string>());
            scene.CreateCommandBinding(GameCommands.UpdateCommand);
            var button = new LoggingObject("button", new List<string>());
            var manager = new StateManager<Mode>();
            manager.RegisterNewStateSequence(Mode.Idle, new Playback("idle", log));
            manager.RegisterNewStateSequence(Mode.Pressed, new Playback("pressed", log, true));
            manager.RegisterOldStateSequence(Mode.Idle, new Playback("leaving idle", log));
            button.Functionalities.Add(manager);
            scene.Children.Add(button);

            manager.State = Mode.Pressed;
            manager.State = Mode.Idle;
            Assert.Empty(log);

            scene.SaveCommandBindings(true);
            Assert.Equal(new[] { "play idle" }, log);

            log.Clear();
            manager.State = Mode.Pressed;
            GameCommands.UpdateCommand.Execute(scene, new GameTime());
            Assert.Equal(new[] { "stop idle", "play pressed", "play leaving idle", "update pressed" }, log);

            log.Clear();
            scene.SaveCommandBindings(false);
            Assert.Equal(new[] { "stop pressed", "stop leaving idle" }, log);
        }

        [Fact]
        public void AReferenceTypeStateStartsAtNullAndMovesBetweenStates()
        {
            var log = new List<string>();
            var scene = new LoggingObject("scene", new List<string>());
            var manager = new StateManager<string>();
            manager.RegisterNewStateSequence("Walk", new Playback("walk", log));
            manager.RegisterNewStateSequence("Run", new Playback("run", log));
            scene.Functionalities.Add(manager);
            scene.SaveCommandBindings(true);

            manager.State = "Walk";
            manager.State = "Run";
            manager.State = "Run";

            Assert.Equal(new[] { "play walk", "stop walk", "play run" }, log);
        }
    }
}
