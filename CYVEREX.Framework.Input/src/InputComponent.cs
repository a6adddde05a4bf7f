/*
 * Plugs input handling into the game loop. It creates one input manager and registers it in the
 * instance container as IInputManager, so other code can resolve the same instance. It forwards
 * device additions and removals to the manager and updates it once per game update.
 */
namespace CYVEREX.Framework.Input
{
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using CYVEREX.Framework.DependencyInjection;
    using Microsoft.Xna.Framework;

    public sealed class InputComponent : GameComponent
    {
        #region Fields

        private readonly InputManager inputManager;

        #endregion

        #region Constructors and Destructors

        public InputComponent([NotNull] Microsoft.Xna.Framework.Game game, [NotNull] IInstanceContainer instanceContainer)
            : base(game)
        {
            Validate.ArgumentNotNull(game, "game");
            Validate.ArgumentNotNull(instanceContainer, "instanceContainer");

            this.inputManager = new InputManager();
            // Registration happens in the constructor, so the manager can be resolved before the
            // component's first update.
            instanceContainer.RegisterType<IInputManager>(this.inputManager);
        }

        #endregion

        #region Public Methods and Operators

        #region Properties

        [NotNull]
        public IInputManager InputManager
        {
            get
            {
                return this.inputManager;
            }
        }

        #endregion

        public void AddDevice([NotNull] InputDevice inputDevice)
        {
            this.inputManager.AddDevice(inputDevice);
        }

        public void RemoveDevice([NotNull] InputDevice inputDevice)
        {
            this.inputManager.RemoveDevice(inputDevice);
        }

        public override void Update([NotNull] GameTime gameTime)
        {
            base.Update(gameTime);

            this.inputManager.Update(gameTime);
        }

        #endregion
    }
}
