using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using ContentManager = CYVEREX.Framework.Content.ContentManager;
using SpriteFont = CYVEREX.Framework.Render.Assets.SpriteFont;
using Texture = CYVEREX.Framework.Render.Assets.Texture;
using Viewport = CYVEREX.Framework.Render.Viewport;

namespace Tests.Render
{
    /// <summary>
    /// Builds what <see cref="RenderComponent"/>'s constructor builds (it would make a second graphics device manager
    /// on the shared game), over the shared test game's device, with a content root in a temporary folder; then one
    /// enabled full-screen pass whose viewport shows a scene in the game, and one sprite layer with the id
    /// <see cref="LayerId"/>. <see cref="Draw"/> runs a frame through <see cref="RenderService.Draw"/> and reads the
    /// back buffer.
    /// </summary>
    internal sealed class RenderFixture : IDisposable
    {
        public const string LayerId = "Layer";

        public static readonly Color Background = Color.Black;

        private TimeSpan totalTime;

        /// <param name="register">Called with the container before the content service takes its asset factories.</param>
        public RenderFixture(Action<InstanceContainer> register = null)
        {
            this.Game = TestGame.Instance;
            this.ContentRoot = Path.Combine(Path.GetTempPath(), "render-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.ContentRoot);

            this.Container = new InstanceContainer();
            this.ContentManager = new ContentManager(this.Game.Services, this.ContentRoot);
            this.Container.RegisterType<IContentManager>(this.ContentManager);
            this.ContentService = new ContentService(this.Container, this.ContentManager);
            this.Container.RegisterType<IContentService>(this.ContentService);

            this.DeviceHost = new RenderDeviceHost(this.Game.Graphics);
            this.RenderService = new RenderService(this.Game.Graphics, this.DeviceHost, new RenderView());
            this.TextureFactory = new TextureFactory(this.ContentManager);
            this.SpriteFactory = new SpriteAssetFactory(this.ContentManager, this.ContentService, this.RenderService);
            this.Container.RegisterType<IAssetFactory>(r => this.TextureFactory, "TextureFactory", true);
            this.Container.RegisterType<IAssetFactory>(r => new SpriteFontFactory(this.ContentManager, this.RenderService), "SpriteFontFactory", true);
            this.Container.RegisterType<IAssetFactory>(r => this.SpriteFactory, "SpriteAssetFactory", true);
            if (register != null)
            {
                register(this.Container);
            }

            this.ContentService.Initialize();

            this.Scene = new GameObject(null, null);
            var viewport = new FullScreenViewport { Scene = this.Scene };
            var pass = new RenderPass(
                new RenderTarget[] { new ScreenRenderTarget(this.Game.Graphics) },
                new CustomViewportLayout(new Viewport[] { viewport }));
            pass.Enabled = true;
            this.RenderService.RenderPassCollection.Add(pass);
            this.AddLayer(LayerId, SpriteSortModes.None);
            this.Scene.SaveCommandBindings(true);
        }

        public TestGame Game { get; private set; }

        public string ContentRoot { get; private set; }

        public InstanceContainer Container { get; private set; }

        public ContentManager ContentManager { get; private set; }

        public ContentService ContentService { get; private set; }

        public RenderDeviceHost DeviceHost { get; private set; }

        public RenderService RenderService { get; private set; }

        public TextureFactory TextureFactory { get; private set; }

        public SpriteAssetFactory SpriteFactory { get; private set; }

        public GameObject Scene { get; private set; }

        public int Width
        {
            get { return this.Game.GraphicsDevice.PresentationParameters.BackBufferWidth; }
        }

        public SpriteLayer AddLayer(object id, SpriteSortModes sortMode)
        {
            var layer = new SpriteLayer(id, sortMode, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None,
                RasterizerState.CullCounterClockwise, this.Game.Graphics);
            this.RenderService.SpriteLayerCollection.Add(layer);
            return layer;
        }

        /// <summary>Clears the back buffer, draws one frame with the given elapsed time and returns its pixels.</summary>
        public Pixels Draw(TimeSpan elapsed)
        {
            this.totalTime += elapsed;
            var gameTime = new GameTime(this.totalTime, elapsed);
            GraphicsDevice device = this.Game.GraphicsDevice;
            var data = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            this.Game.OnDraw = t =>
                {
                    device.SetRenderTarget(null);
                    device.Clear(Background);
                    this.RenderService.Draw(gameTime);
                    device.GetBackBufferData(data);
                };
            try
            {
                this.Game.Frame();
            }
            finally
            {
                this.Game.OnDraw = null;
            }

            return new Pixels(data, device.PresentationParameters.BackBufferWidth);
        }

        public Pixels Draw()
        {
            return this.Draw(TimeSpan.Zero);
        }

        /// <summary>A texture of one colour per column band: band i covers columns i*bandWidth to (i+1)*bandWidth-1.</summary>
        public Texture2D CreateTexture(int bandWidth, int height, params Color[] bands)
        {
            var texture = new Texture2D(this.Game.GraphicsDevice, bandWidth * bands.Length, height);
            texture.SetData(BandPixels(bandWidth, height, bands));
            return texture;
        }

        /// <summary>Writes the same texture as <see cref="CreateTexture"/> as <c>name.xnb</c> under the content root.</summary>
        public void WriteTexture(string name, int bandWidth, int height, params Color[] bands)
        {
            Color[] pixels = BandPixels(bandWidth, height, bands);
            this.WriteXnb(name, "Microsoft.Xna.Framework.Content.Texture2DReader, Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553", w =>
                {
                    w.Write((int)SurfaceFormat.Color);
                    w.Write(bandWidth * bands.Length);
                    w.Write(height);
                    w.Write(1);
                    w.Write(pixels.Length * 4);
                    foreach (Color pixel in pixels)
                    {
                        w.Write(pixel.R);
                        w.Write(pixel.G);
                        w.Write(pixel.B);
                        w.Write(pixel.A);
                    }
                });
        }

        /// <summary>
        /// Writes a sprite as <c>name.xnb</c> in the layout <see cref="SpriteContentReader"/> reads; the states'
        /// vertices are computed over the texture rectangle first, as the reader expects them stored.
        /// </summary>
        public void WriteSprite(string name, SpriteData data, Rectangle textureRectangle)
        {
            foreach (SpriteStateData state in data.States)
            {
                state.CalculateVertices(textureRectangle);
            }

            this.WriteXnb(name, typeof(SpriteContentReader).FullName + ", CYVEREX.Framework.Render", w => new SpriteContent(data).Serialize(w));
        }

        /// <summary>Writes a font as <c>name.xnb</c> in the layout <see cref="SpriteFontContentReader"/> reads.</summary>
        public void WriteFont(string name, SpriteFontData data)
        {
            this.WriteXnb(name, typeof(SpriteFontContentReader).FullName + ", CYVEREX.Framework.Render", w => new SpriteFontContent(data).Serialize(w));
        }

        /// <summary>Builds a sprite font in code the way the font reader does, over a glyph sprite.</summary>
        public SpriteFont CreateFont(SpriteFontData data, Sprite glyphs)
        {
            var content = new SpriteFontContent(data);
            content.SetSpriteContent(glyphs.Content);
            content.BuildCharacterMaps();
            return new SpriteFontFactory(this.ContentManager, this.RenderService).Create(content, null);
        }

        public void Dispose()
        {
            this.Scene.SaveCommandBindings(false);
            this.DeviceHost.Dispose();
            this.ContentManager.Dispose();
            Directory.Delete(this.ContentRoot, true);
        }

        private static Color[] BandPixels(int bandWidth, int height, Color[] bands)
        {
            int width = bandWidth * bands.Length;
            var pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = bands[(i % width) / bandWidth];
            }

            return pixels;
        }

        /// <summary>An XNA 4 .xnb file for the desktop platform, uncompressed, with one reader and no shared resources.</summary>
        private void WriteXnb(string name, string readerName, Action<BinaryWriter> writeObject)
        {
            Xnb.Write(Path.Combine(this.ContentRoot, name + ".xnb"), new[] { readerName }, writeObject);
        }
    }

    /// <summary>The pixels of a drawn frame.</summary>
    internal sealed class Pixels
    {
        private readonly Color[] data;

        private readonly int width;

        public Pixels(Color[] data, int width)
        {
            this.data = data;
            this.width = width;
        }

        public Color this[int x, int y]
        {
            get { return this.data[y * this.width + x]; }
        }

        /// <summary>Counts the pixels of the given colour in the rectangle.</summary>
        public int Count(Rectangle area, Color color)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    if (this[x, y] == color)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>The bounds of the pixels that differ from the background, or an empty rectangle.</summary>
        public Rectangle Drawn(Color background)
        {
            int height = this.data.Length / this.width;
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < this.width; x++)
                {
                    if (this[x, y] != background)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }

            return right < 0 ? Rectangle.Empty : new Rectangle(left, top, right - left + 1, bottom - top + 1);
        }
    }
}
