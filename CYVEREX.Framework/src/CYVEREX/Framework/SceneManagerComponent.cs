namespace CYVEREX.Framework
{
    #region Using Directives

    using Microsoft.Xna.Framework;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    using CYVEREX.Framework.DependencyInjection;

    #endregion

    /// <summary>
    /// Runs the <see cref="SceneManager"/> as a game component: the scenes enter the game and get
    /// <see cref="GameCommands.UpdateCommand"/> on every update.
    /// </summary>
    public sealed class SceneManagerComponent : GameComponent
    {
        #region Constants and Fields

        private readonly SceneManager sceneManager = new SceneManager();

        private bool disposed;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneManagerComponent"/> class and registers its
        /// scene manager as <see cref="ISceneManager"/>.
        /// </summary>
        /// <param name="game">The game of the component.</param>
        /// <param name="instanceContainer">The container to register the scene manager in.</param>
        public SceneManagerComponent([NotNull] Microsoft.Xna.Framework.Game game, [NotNull] IInstanceContainer instanceContainer)
            : base(game)
        {
            Validate.ArgumentNotNull(instanceContainer, "instanceContainer");

            instanceContainer.RegisterType<ISceneManager>(this.sceneManager);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts tracking the scenes; the ones added before enter the game at the next update.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.sceneManager.Activate();
        }


        /// <summary>
        /// Updates the scenes.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update([NotNull] GameTime gameTime)
        {
            this.sceneManager.Update(gameTime);
            base.Update(gameTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the scenes out of the game and releases the scene manager.
        /// </summary>
        /// <param name="disposing"><c>True</c> to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The game disposes its components and this one again by hand, so only the first call counts.
            if (disposing && !this.disposed)
            {
                this.disposed = true;
                this.sceneManager.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
