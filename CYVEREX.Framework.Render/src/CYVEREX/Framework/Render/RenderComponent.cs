using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using SpriteFont = CYVEREX.Framework.Render.Assets.SpriteFont;
using Texture = CYVEREX.Framework.Render.Assets.Texture;

namespace CYVEREX.Framework.Render {
    /// <summary>
    /// Registers the graphics device manager, render view, device host, render service, asset
    /// factories and renderer builders in the container, and draws through the render service each
    /// frame.
    /// </summary>
    public sealed class RenderComponent : DrawableGameComponent {
        #region Variables

        [NotNull] private readonly RenderDeviceHost _renderDeviceHost;
        [NotNull] private readonly RenderService _renderService;
        [NotNull] private readonly RenderView _renderView;

        private bool _disposed;

        [NotNull] private SpriteAssetFactory _spriteFactory;
        [NotNull] private TextureFactory _textureFactory;

        #endregion
        #region Constructors

        public RenderComponent([NotNull] Game game, [NotNull] IInstanceContainer instanceContainer)
            : base(game) {
            // Created first because every registration below reads the GraphicsDeviceManager
            // property.
            SetGraphicsDeviceManager(new GraphicsDeviceManager(Game));

            // Registered as its own type and under both interfaces, so resolving any of the three
            // yields this same instance.
            instanceContainer.RegisterType(GraphicsDeviceManager);
            instanceContainer.RegisterType<IGraphicsDeviceManager>(GraphicsDeviceManager);
            instanceContainer.RegisterType<IGraphicsDeviceService>(GraphicsDeviceManager);

            _renderView = new RenderView();
            instanceContainer.RegisterType(_renderView);

            _renderDeviceHost = new RenderDeviceHost(GraphicsDeviceManager);
            instanceContainer.RegisterType(_renderDeviceHost);

            // Needs the device host and view, so both are created above.
            _renderService = new RenderService(GraphicsDeviceManager, _renderDeviceHost, _renderView);
            instanceContainer.RegisterType<IRenderService>(_renderService);

            // RegisterFactories resolves IContentManager and IContentService, so both must already
            // be registered in the container when this constructor runs.
            RegisterFactories(instanceContainer);
            RegisterRenderers(instanceContainer);
        }

        #endregion
        #region Properties

        [NotNull]
        public GraphicsDeviceManager GraphicsDeviceManager { get; private set; }

        #endregion
        #region Methods

        private void SetGraphicsDeviceManager(GraphicsDeviceManager graphicsDeviceManager) {
            GraphicsDeviceManager = graphicsDeviceManager;
        }

        public override void Draw([NotNull] GameTime gameTime) {
            _renderService.Draw(gameTime);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Runs only on explicit disposal, and only once, so the shared factories and device host
        /// are never disposed twice.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (!disposing || _disposed) {
                return;
            }

            _disposed = true;

            // These are the same instances the container hands out, so references resolved earlier
            // are disposed too.
            _spriteFactory.Dispose();
            _textureFactory.Dispose();
            _renderDeviceHost.Dispose();
        }

        /// <summary>
        /// Registers the factory under its own type and again as IAssetFactory, keyed by the simple
        /// type name, e.g. "TextureFactory". The second registration resolves the first instead of
        /// calling the factory again.
        /// </summary>
        private static void RegisterFactory<TService>(
            [NotNull] IInstanceContainer instanceContainer,
            [NotNull] Func<IInstanceResolver, TService> factory)
            where TService : class, IAssetFactory {
            instanceContainer.RegisterType(factory, true);

            instanceContainer.RegisterType<IAssetFactory>(
                ResolveFactory<TService>,
                typeof(TService).Name,
                true);
        }

        private void RegisterFactories([NotNull] IInstanceContainer instanceContainer) {
            // Texture and sprite factories are kept in fields because the builders below and
            // Dispose use them directly.
            _textureFactory = new TextureFactory(instanceContainer.Resolve<IContentManager>());

            RegisterFactory(instanceContainer, ResolveTextureFactory);
            RegisterFactory(instanceContainer, ResolveSpriteFontFactory);

            // Built after the render service exists, since it takes it as an argument.
            _spriteFactory = new SpriteAssetFactory(
                instanceContainer.Resolve<IContentManager>(),
                instanceContainer.Resolve<IContentService>(),
                _renderService);

            RegisterFactory(instanceContainer, ResolveSpriteFactory);
        }

        private void RegisterRenderers([NotNull] IInstanceContainer instanceContainer) {
            // Each registration maps an argument type to a result type. The three SpriteRenderer
            // builders are told apart only by their argument type.
            instanceContainer.RegisterType<Sprite, SpriteData>(CreateSprite);

            instanceContainer.RegisterType<SpriteRenderer, Sprite>(CreateSpriteRenderer);

            instanceContainer.RegisterType<SpriteRenderer, Texture>(CreateSpriteRenderer);

            instanceContainer.RegisterType<SpriteRenderer, SpriteContentItem>(CreateSpriteRenderer);

            instanceContainer.RegisterType<TextRenderer, SpriteFont>(CreateTextRenderer);

            instanceContainer.RegisterType<Texture, Texture2D>(CreateTexture);
        }

        [NotNull]
        private static IAssetFactory ResolveFactory<TService>([NotNull] IInstanceResolver instanceResolver)
            where TService : class, IAssetFactory {
            return instanceResolver.Resolve<TService>();
        }

        [NotNull]
        private SpriteAssetFactory ResolveSpriteFactory([NotNull] IInstanceResolver instanceResolver) {
            return _spriteFactory;
        }

        [NotNull]
        private TextureFactory ResolveTextureFactory([NotNull] IInstanceResolver instanceResolver) {
            return _textureFactory;
        }

        /// <summary>
        /// Unlike the texture and sprite factories, this builds a new SpriteFontFactory on each
        /// call.
        /// </summary>
        [NotNull]
        private SpriteFontFactory ResolveSpriteFontFactory([NotNull] IInstanceResolver instanceResolver) {
            return new SpriteFontFactory(
                instanceResolver.Resolve<IContentManager>(),
                _renderService);
        }

        [NotNull]
        private Sprite CreateSprite([NotNull] IInstanceResolver instanceResolver, [NotNull] SpriteData spriteData) {
            return _spriteFactory.CreateSprite(spriteData);
        }

        [NotNull]
        private static SpriteRenderer CreateSpriteRenderer(
            [NotNull] IInstanceResolver instanceResolver,
            [NotNull] Sprite sprite) {
            return new SpriteRenderer(sprite);
        }

        [NotNull]
        private SpriteRenderer CreateSpriteRenderer(
            [NotNull] IInstanceResolver instanceResolver,
            [NotNull] Texture texture) {
            return new SpriteRenderer(_spriteFactory.CreateSpriteFromTexture(texture));
        }

        [NotNull]
        private SpriteRenderer CreateSpriteRenderer(
            [NotNull] IInstanceResolver instanceResolver,
            [NotNull] SpriteContentItem spriteContentItem) {
            // The cast throws InvalidCastException at run time if Load returns
            // anything other than a Sprite.
            return new SpriteRenderer((Sprite) _spriteFactory.Load(spriteContentItem.Path));
        }

        [NotNull]
        private static TextRenderer CreateTextRenderer(
            [NotNull] IInstanceResolver instanceResolver,
            [NotNull] SpriteFont spriteFont) {
            return new TextRenderer(spriteFont);
        }

        [NotNull]
        private Texture CreateTexture(
            [NotNull] IInstanceResolver instanceResolver,
            [NotNull] Texture2D texture2D) {
            return _textureFactory.Create(texture2D, null);
        }
        #endregion
    }
}
