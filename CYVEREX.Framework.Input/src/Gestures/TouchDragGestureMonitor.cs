/*
 * Decides each frame whether a touch drag has gone far enough in the gesture's direction, and
 * fires at most once per touch. While the location is Moved and not locked, it adds squared
 * per-frame movement to a running total and fires when the total reaches the squared threshold. A
 * fire locks the monitor until the next Pressed state, which also resets the total. A step against
 * the direction, or one mostly along the other axis, resets the total.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Input.States;
    using XnaTouchLocationState = Microsoft.Xna.Framework.Input.Touch.TouchLocationState;

    public class TouchDragGestureMonitor : Vector2AxisGestureMonitor
    {
        #region Fields

        private readonly TouchDragGesture gesture;
        /// <summary>
        /// Squared once here so the comparisons need no square root; a threshold of 10 gives 100.
        /// </summary>
        private readonly int thresholdSquared;
        private readonly TouchLocationState touchLocationState;
        private float currentDrag;
        /// <summary>
        /// Set when the drag fires; while it is set, Moved frames fall to the else branch and
        /// report nothing.
        /// </summary>
        private bool gestureLocked;

        #endregion

        #region Constructors and Destructors

        public TouchDragGestureMonitor([NotNull] TouchDragGesture gesture, [NotNull] TouchLocationState touchLocationState)
            : base(gesture, touchLocationState)
        {
            this.gesture = gesture;
            this.touchLocationState = touchLocationState;
            this.thresholdSquared = this.gesture.Threshold * this.gesture.Threshold;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Base Update is not called, so only AxisDelta is written to the gesture here, never the
        /// current or previous axis values.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            this.gesture.SetTouchLocationState(this.touchLocationState.State);

            if (this.touchLocationState.State == XnaTouchLocationState.Moved && !this.gestureLocked)
            {
                Vector2 axisDelta = this.touchLocationState.AxisDelta;

                // Squares are truncated to int, so in the directional cases a step under 1 pixel
                // adds nothing: a 0.8 step squares to 0.64, which becomes 0.
                int deltaYSquared = (int)(axisDelta.Y * axisDelta.Y);
                int deltaXSquared = (int)(axisDelta.X * axisDelta.X);

                this.gesture.AxisDelta = axisDelta;

                switch (this.gesture.GestureType)
                {
                    case AxisGestureType.Change:
                        // Any direction counts, using the float length squared without truncation.
                        this.currentDrag += axisDelta.LengthSquared();
                        this.IsExecuted = this.currentDrag >= this.thresholdSquared;
                        break;
                    case AxisGestureType.MoveUp:
                        // Resets when horizontal movement outweighs vertical or the step goes down
                        // (positive Y). Example with threshold 10: steps of (0, -4) add 16 each,
                        // so the seventh step reaches 112 and fires; the total is a sum of squared
                        // steps, not the square of the 28 pixels covered.
                        if (deltaXSquared > deltaYSquared || axisDelta.Y > 0)
                        {
                            this.currentDrag = 0;
                            this.IsExecuted = false;
                        }
                        else
                        {
                            this.currentDrag += deltaYSquared;
                            this.IsExecuted = this.currentDrag >= this.thresholdSquared;
                        }

                        break;
                    case AxisGestureType.MoveDown:
                        // Mirror of MoveUp: a step with negative Y or a larger horizontal part
                        // resets the total.
                        if (deltaXSquared > deltaYSquared || axisDelta.Y < 0)
                        {
                            this.currentDrag = 0;
                            this.IsExecuted = false;
                        }
                        else
                        {
                            this.currentDrag += deltaYSquared;
                            this.IsExecuted = this.currentDrag >= this.thresholdSquared;
                        }

                        break;
                    case AxisGestureType.MoveLeft:
                        // Horizontal counterpart of MoveUp: a step to the right, or one with a
                        // larger vertical part, resets the total.
                        if (deltaYSquared > deltaXSquared || axisDelta.X > 0)
                        {
                            this.currentDrag = 0;
                            this.IsExecuted = false;
                        }
                        else
                        {
                            this.currentDrag += deltaXSquared;
                            this.IsExecuted = this.currentDrag >= this.thresholdSquared;
                        }

                        break;
                    case AxisGestureType.MoveRight:
                        if (deltaYSquared > deltaXSquared || axisDelta.X < 0)
                        {
                            this.currentDrag = 0;
                            this.IsExecuted = false;
                        }
                        else
                        {
                            this.currentDrag += deltaXSquared;
                            this.IsExecuted = this.currentDrag >= this.thresholdSquared;
                        }

                        break;
                }

                if (this.IsExecuted)
                {
                    // Locking stops repeated fires for the rest of this touch.
                    this.gestureLocked = true;
                    this.currentDrag = 0;
                }
            }
            else
            {
                // Only a new press unlocks and starts a fresh drag; Released, or Moved while
                // locked, keeps the lock.
                if (this.touchLocationState.State == XnaTouchLocationState.Pressed)
                {
                    this.gestureLocked = false;
                    this.currentDrag = 0;
                }

                // Outside an active drag the gesture reports no movement and the monitor is not
                // executed.
                this.gesture.AxisDelta = Vector2.Zero;
                this.IsExecuted = false;
            }
        }

        #endregion
    }
}
