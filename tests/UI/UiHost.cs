using System;
using System.IO;
using Microsoft.Xna.Framework;
using CYVEREX.Framework;
using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Audio.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Input;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;
using Tests.Render;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using SpriteFont = CYVEREX.Framework.Render.Assets.SpriteFont;

namespace Tests.UI
{
    /// <summary>
    /// The parts the game joins for its UI, in one container: content and render services (<see cref="RenderFixture"/>,
    /// with a scene on a full-screen viewport), a depth-sorted sprite layer <see cref="LayerId"/>, the renderer
    /// builders <c>RenderComponent</c> registers, the audio, scene manager and input components with one mouse, and a root
    /// <see cref="Form"/> in the scene with the input manager and player one. <see cref="Frame"/> runs one update
    /// (input, scenes) and one draw, in the game's order. The left button gets real X events from xdotool (under Xvfb).
    /// Content: sprite <c>Button</c> (states #normal#, #hover#, #down#, #disabled# and #toggled#/#untoggled#, 10 x 10
    /// frames of <see cref="StateColours"/>), sprite <c>Bar</c> (Back and #progress_bar#, 40 x 10 gray and lime), font
    /// <c>Font</c> ('A' 8 x 10 red, 'B' 6 x 10 green, spacing 1) and the 1 s sound <c>Click</c>.
    /// </summary>
    internal sealed class UiHost : IDisposable
    {
        public const string LayerId = "UI";

        public static readonly Color[] StateColours = { Color.Red, Color.Yellow, Color.Blue, Color.Gray };

        public static readonly SpriteContentItem ButtonSprite = new SpriteContentItem(string.Empty, "Button", null);

        public static readonly SpriteContentItem BarSprite = new SpriteContentItem(string.Empty, "Bar", null);

        public static readonly SpriteFontContentItem Font = new SpriteFontContentItem(string.Empty, "Font", null);

        public static readonly SoundContentItem ClickSound = new SoundContentItem(string.Empty, "Click", null);

        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 30);

        private AudioComponent audio;

        private SceneManagerComponent scenes;

        private InputComponent input;

        private TimeSpan total = TimeSpan.FromSeconds(1);

        private bool pressed;

        public UiHost()
        {
            TestGame game = TestGame.Instance;
            this.Render = new RenderFixture(container =>
                {
                    container.RegisterType<SpriteRenderer, Sprite>((resolver, sprite) => new SpriteRenderer(sprite));
                    container.RegisterType<TextRenderer, SpriteFont>((resolver, font) => new TextRenderer(font));
                    this.audio = new AudioComponent(game, container) { MaximumSoundInstancesCount = 8, MaximumInstancesPerSound = 2 };
                    this.audio.SoundEffectCategories.Add(new SoundEffectCategory("Effects"));
                    this.audio.SoundEffectCategories.SetDefaultCategory("Effects");
                    this.scenes = new SceneManagerComponent(game, container);
                    this.input = new InputComponent(game, container);
                    this.input.AddDevice(new MouseDevice(PlayerIndex.One, game.Window) { LockCursorToWindow = false, StopOnWindowBorders = false });
                });
            // Lower depths are drawn first, so a child control (its parent's depth + 0.01) draws over its parent.
            this.Render.AddLayer(LayerId, SpriteSortModes.FrontToBack);
            this.WriteContent();
            this.input.Initialize();
            this.audio.Initialize();
            this.scenes.Initialize();
            this.Container.Resolve<ISceneManager>().Scenes.Add(this.Render.Scene);

            this.Form = new Form
                {
                    InputManager = this.Container.Resolve<IInputManager>(),
                    PlayerIndex = PlayerIndex.One,
                    LayerId = LayerId,
                    Size = new Vector2(480, 800)
                };
            this.Render.Scene.Children.Add(this.Form);
            this.Release();
            this.MoveTo(470, 790);
            this.Frame();
        }

        public RenderFixture Render { get; private set; }

        public InstanceContainer Container
        {
            get { return this.Render.Container; }
        }

        public Form Form { get; private set; }

        /// <summary>Adds the controls to the form at the given positions (and sizes, where given) and lays them out.</summary>
        public T Add<T>(T control, float x, float y, float width = float.NaN, float height = float.NaN) where T : Control
        {
            control.Position = new Vector2(x, y);
            if (!float.IsNaN(width))
            {
                control.Size = new Vector2(width, height);
            }

            this.Form.AddChildren(control);
            this.Frame(3);
            return control;
        }

        public Pixels Frame(int count = 1)
        {
            Pixels drawn = null;
            for (int i = 0; i < count; i++)
            {
                RealMouse.PumpEvents();
                this.total += Step;
                var gameTime = new GameTime(this.total, Step);
                this.input.Update(gameTime);
                this.audio.Update(gameTime);
                this.scenes.Update(gameTime);
                drawn = this.Render.Draw(Step);
            }

            return drawn;
        }

        public void MoveTo(int x, int y)
        {
            MouseDevice.SetCursorPosition(x, y);
        }

        /// <summary>Presses and releases the left button at the point, one update each.</summary>
        public void Click(int x, int y)
        {
            this.MoveTo(x, y);
            this.Frame();
            this.Press();
            this.Frame();
            this.Release();
            this.Frame();
        }

        public void Press()
        {
            RealMouse.SetLeftButton(true);
            this.pressed = true;
        }

        public void Release()
        {
            RealMouse.SetLeftButton(false);
            this.pressed = false;
        }

        public void Dispose()
        {
            if (this.pressed)
            {
                this.Release();
            }

            this.Render.Scene.Children.Remove(this.Form);
            this.Container.Resolve<ISceneManager>().Scenes.Remove(this.Render.Scene);
            this.input.Dispose();
            this.audio.Dispose();
            this.scenes.Dispose();
            this.Render.Dispose();
        }

        private void WriteContent()
        {
            this.Render.WriteTexture("Skin", 10, 10, StateColours);
            string[] names = { "#normal#", "#hover#", "#down#", "#disabled#", "#untoggled#", "#toggled#" };
            var button = new SpriteData { DefaultStateName = names[0] };
            for (int i = 0; i < names.Length; i++)
            {
                button.States.Add(State(names[i], "Skin", new Rectangle((i % 4) * 10, 0, 10, 10)));
            }

            this.Render.WriteSprite("Button", button, new Rectangle(0, 0, 40, 10));

            this.Render.WriteTexture("BarTexture", 40, 10, Color.Gray, Color.Lime);
            var bar = new SpriteData { DefaultStateName = "Back" };
            bar.States.Add(State("Back", "BarTexture", new Rectangle(0, 0, 40, 10)));
            bar.States.Add(State("#progress_bar#", "BarTexture", new Rectangle(40, 0, 40, 10)));
            this.Render.WriteSprite("Bar", bar, new Rectangle(0, 0, 80, 10));

            TextRendererTests.WriteGlyphTexture(this.Render);
            this.Render.WriteSprite("Glyphs", TextRendererTests.Glyphs(), new Rectangle(0, 0, 16, 10));
            this.Render.WriteFont("Font", TextRendererTests.Font());

            Xnb.WriteSoundEffect(Path.Combine(this.Render.ContentRoot, "Click.xnb"), 1000);
        }

        private static SpriteStateData State(string name, string texture, Rectangle source)
        {
            return new SpriteStateData
                {
                    Name = name,
                    ImageFileName = texture,
                    FrameWidth = source.Width,
                    FrameHeight = source.Height,
                    Frames = { new SpriteFrameData { SourceRectangle = source } }
                };
        }
    }
}
