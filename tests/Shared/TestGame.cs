using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// MonoGame keeps one game, one window and one graphics device per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One MonoGame game with a real graphics device (under Xvfb), shared by the tests that draw.
    /// </summary>
    public sealed class TestGame : Microsoft.Xna.Framework.Game
    {
        private static TestGame instance;

        private TestGame()
        {
            this.Graphics = new GraphicsDeviceManager(this)
                {
                    PreferredBackBufferWidth = 480,
                    PreferredBackBufferHeight = 800
                };
        }

        public GraphicsDeviceManager Graphics { get; private set; }

        /// <summary>Called on each frame that <see cref="Frame" /> runs.</summary>
        public Action<GameTime> OnUpdate { get; set; }

        /// <summary>Called on each drawn frame.</summary>
        public Action<GameTime> OnDraw { get; set; }

        /// <summary>The shared game, made and started on first use.</summary>
        public static TestGame Instance
        {
            get
            {
                if (instance == null)
                {
                    // Disposing the real game (its tests run first) shuts MonoGame's sound system down but leaves it
                    // marked as started, so no sound effect could play again in this process: start it again.
                    typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
                        .GetMethod("EnsureInitialized").Invoke(null, null);
                    instance = new TestGame();
                    instance.RunOneFrame();
                }

                return instance;
            }
        }

        /// <summary>Runs one update and draw.</summary>
        public void Frame()
        {
            this.RunOneFrame();
        }

        protected override void Update(GameTime gameTime)
        {
            if (this.OnUpdate != null)
            {
                this.OnUpdate(gameTime);
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            if (this.OnDraw != null)
            {
                this.OnDraw(gameTime);
            }

            base.Draw(gameTime);
        }
    }
}
