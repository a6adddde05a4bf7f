/*
 * Tracks a mouse button gesture like any key gesture, and on every update also copies the current
 * cursor position into the gesture, so whoever reads the gesture after an update sees the key
 * result together with where the pointer was.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Input.States;

    public sealed class MouseKeyGestureMonitor : KeyGestureMonitor<MouseKey>
    {
        #region Fields

        private readonly MouseKeyGesture inputGesture;
        private readonly MouseCursorState mouseCursorState;

        #endregion

        #region Constructors and Destructors

        internal MouseKeyGestureMonitor([NotNull] MouseKeyGesture inputGesture, [NotNull] KeysState<MouseKey> keysState, [NotNull] MouseCursorState mouseCursorState)
            : base(inputGesture, keysState)
        {
            // Only the cursor state is checked here; the gesture and key state go straight to the
            // base constructor.
            Validate.ArgumentNotNull(mouseCursorState, "mouseCursorState");

            this.inputGesture = inputGesture;
            this.mouseCursorState = mouseCursorState;
        }

        #endregion

        #region Public Methods and Operators

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Runs after the base update, so the key result and the position are written in the
            // same call.
            this.inputGesture.SetCursorPosition(this.mouseCursorState.CurrentValue);
        }

        #endregion
    }
}
