namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using CYVEREX.Framework;
    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Hierarchy;
    using CYVEREX.Framework.Input;
    using CYVEREX.Framework.Render;
    using CYVEREX.Framework.Render.Sprites;
    using CYVEREX.Framework.UI.Controls;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Viewport = CYVEREX.Framework.Render.Viewport;

    /// <summary>
    /// Owns what the game's screens are shown in: the sprite layer they draw to, the render pass
    /// with a full-screen viewport, the root <see cref="GameObject" /> that is its scene and gets the
    /// update and render commands, and in it the root <see cref="Form" />, which receives the input.
    /// </summary>
    public sealed class GameScreenManager : IDisposable
    {
        #region Constants

        /// <summary>
        /// The id of the sprite layer the screens draw to.
        /// </summary>
        public const string ScreenLayerId = "Screens";

        #endregion

        #region Fields

        /// <summary>
        /// The dependency injection container.
        /// </summary>
        private readonly IInstanceContainer container;

        /// <summary>
        /// The render pass that draws the root form.
        /// </summary>
        private RenderPass renderPass;

        /// <summary>
        /// The render service that draws the render pass and the sprite layer.
        /// </summary>
        private IRenderService renderService;

        /// <summary>
        /// The root form.
        /// </summary>
        private Form rootForm;

        /// <summary>
        /// The root game object: the scene of the viewport, which holds the root form.
        /// </summary>
        private GameObject scene;

        /// <summary>
        /// The scene manager that holds the scene.
        /// </summary>
        private ISceneManager sceneManager;

        /// <summary>
        /// The sprite layer the screens draw to.
        /// </summary>
        private SpriteLayer spriteLayer;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GameScreenManager" /> class.
        /// </summary>
        /// <param name="container">The dependency injection container; what it holds is resolved in
        /// <see cref="Initialize" />.</param>
        public GameScreenManager([NotNull] IInstanceContainer container)
        {
            Validate.ArgumentNotNull(container, "container");

            this.container = container;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the root form, to which the screens add their controls.
        /// </summary>
        /// <value>The root form, or <see langword="null" /> before <see cref="Initialize" />.</value>
        [CanBeNull]
        public Form RootForm
        {
            get
            {
                return this.rootForm;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates the sprite layer, the render pass, the scene and the root form in it, and adds the
        /// scene to the scenes. The game calls it once the graphics device exists and before its components start.
        /// </summary>
        public void Initialize()
        {
            var graphicsDeviceService = this.container.Resolve<IGraphicsDeviceService>();
            this.renderService = this.container.Resolve<IRenderService>();
            this.sceneManager = this.container.Resolve<ISceneManager>();

            // The UI gives a child a greater depth than its parent and a skin a greater depth than
            // its control, so the layer draws in ascending depth.
            this.spriteLayer = new SpriteLayer(
                ScreenLayerId,
                SpriteSortModes.FrontToBack,
                BlendState.AlphaBlend,
                SamplerState.LinearClamp,
                DepthStencilState.None,
                RasterizerState.CullCounterClockwise,
                graphicsDeviceService);
            this.renderService.SpriteLayerCollection.Add(this.spriteLayer);

            // The input manager and player index are read once, when the form enters the game.
            PresentationParameters presentationParameters = graphicsDeviceService.GraphicsDevice.PresentationParameters;
            this.rootForm = new Form
                {
                    InputManager = this.container.Resolve<IInputManager>(),
                    PlayerIndex = PlayerIndex.One,
                    LayerId = ScreenLayerId,
                    Size = new Vector2(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight)
                };

            this.scene = new GameObject(null, null);
            this.scene.Children.Add(this.rootForm);

            var viewport = new FullScreenViewport { Scene = this.scene };
            this.renderPass = new RenderPass(
                new RenderTarget[] { new ScreenRenderTarget(graphicsDeviceService) },
                new CustomViewportLayout(new Viewport[] { viewport }))
                {
                    Enabled = true
                };
            this.renderService.RenderPassCollection.Add(this.renderPass);

            // The scene manager takes the scene into the game on its first update.
            this.sceneManager.Scenes.Add(this.scene);
        }

        /// <summary>
        /// Takes the scene out of the scenes and the render pass and sprite layer out of the render
        /// service, and disposes the scene, the form and the layer. It resolves nothing: the game
        /// disposes its container first.
        /// </summary>
        public void Dispose()
        {
            if (this.rootForm == null)
            {
                return;
            }

            this.renderService.RenderPassCollection.Remove(this.renderPass);
            this.renderService.SpriteLayerCollection.Remove(this.spriteLayer);
            this.sceneManager.Scenes.Remove(this.scene);

            this.rootForm.Dispose();
            this.scene.Dispose();
            this.spriteLayer.Dispose();
            this.rootForm = null;
            this.scene = null;
            this.spriteLayer = null;
            this.renderPass = null;
        }

        #endregion
    }
}
