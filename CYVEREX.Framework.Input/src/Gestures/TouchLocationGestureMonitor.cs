/*
 * Runs the plain vector axis check for one touch location, but only in frames whose touch state
 * equals the gesture's trigger state when one is set. It then stores the touch state on the
 * gesture and zeroes the delta unless the touch moved.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Input.States;
    using XnaTouchLocationState = Microsoft.Xna.Framework.Input.Touch.TouchLocationState;

    public class TouchLocationGestureMonitor : Vector2AxisGestureMonitor
    {
        #region Fields

        private readonly TouchLocationGesture gesture;
        private readonly TouchLocationState touchLocationState;
        private readonly XnaTouchLocationState? triggeringTouchLocationState;

        #endregion

        #region Constructors and Destructors

        public TouchLocationGestureMonitor(
            [NotNull] TouchLocationGesture gesture, [NotNull] TouchLocationState touchLocationState)
            : base(gesture, touchLocationState)
        {
            this.gesture = gesture;
            this.touchLocationState = touchLocationState;
            this.triggeringTouchLocationState = this.gesture.TriggeringTouchLocationState;
        }

        #endregion

        #region Public Methods and Operators

        public override void Update(GameTime gameTime)
        {
            // On a mismatch it returns early, so the gesture keeps the state and axis values from
            // its last full run.
            if (this.triggeringTouchLocationState.HasValue
                && this.touchLocationState.State != this.triggeringTouchLocationState)
            {
                this.IsExecuted = false;
                return;
            }

            base.Update(gameTime);
            this.gesture.SetTouchLocationState(this.touchLocationState.State);

            // Clears the delta the base update just copied, for every state other than Moved.
            if (this.touchLocationState.State != XnaTouchLocationState.Moved)
            {
                this.gesture.AxisDelta = Vector2.Zero;
            }
        }

        #endregion
    }
}
