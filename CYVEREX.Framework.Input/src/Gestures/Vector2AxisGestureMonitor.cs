/*
 * Judges a vector axis gesture from its axis state on each update. The gesture type picks a test
 * on the change flag or on the sign of one delta component, and afterwards the delta and the
 * current and previous values are copied into the gesture.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Input.States;

    public class Vector2AxisGestureMonitor : InputGestureMonitor
    {
        #region Fields

        private readonly AxisState<Vector2> axisState;
        private readonly Vector2AxisGesture gesture;

        #endregion

        #region Constructors and Destructors

        public Vector2AxisGestureMonitor(
            [NotNull] Vector2AxisGesture gesture, [NotNull] AxisState<Vector2> axisState)
            : base(gesture)
        {
            Validate.ArgumentNotNull(gesture, "gesture");
            Validate.ArgumentNotNull(axisState, "axisState");

            this.gesture = gesture;
            this.axisState = axisState;
        }

        #endregion

        #region Public Methods and Operators

        public override void Update(GameTime gameTime)
        {
            switch (this.gesture.GestureType)
            {
                case AxisGestureType.Change:
                    this.IsExecuted = this.axisState.HasChanged();
                    break;
                case AxisGestureType.MoveUp:
                    // Up is negative Y. Each type tests one component alone, so a delta of (3, -2)
                    // fires both MoveUp and MoveRight.
                    this.IsExecuted = this.axisState.AxisDelta.Y < 0;
                    break;
                case AxisGestureType.MoveDown:
                    this.IsExecuted = this.axisState.AxisDelta.Y > 0;
                    break;
                case AxisGestureType.MoveLeft:
                    this.IsExecuted = this.axisState.AxisDelta.X < 0;
                    break;
                case AxisGestureType.MoveRight:
                    this.IsExecuted = this.axisState.AxisDelta.X > 0;
                    break;
                default:
                    // Any other gesture type never fires.
                    this.IsExecuted = false;
                    break;
            }

            // Copied whether or not the gesture fired, so callers always see the latest axis
            // values.
            this.gesture.AxisDelta = this.axisState.AxisDelta;
            this.gesture.CurrentAxisValue = this.axisState.CurrentValue;
            this.gesture.PreviousAxisValue = this.axisState.PreviousValue;
        }

        #endregion

        #region Methods

        protected override void OnClearState() { }

        #endregion
    }
}
