/*
 * Holds the state of one touch location as a vector axis gesture; the location id is passed as the
 * axis id. An optional trigger state limits the gesture to frames in which the touch is in that
 * state.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using Microsoft.Xna.Framework.Input.Touch;

    public class TouchLocationGesture : Vector2AxisGesture
    {
        #region Fields

        private readonly TouchLocationState? triggeringTouchLocationState;
        private TouchLocationState touchLocationState;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// With both defaults the gesture watches location 0 with no restriction on the touch
        /// state.
        /// </summary>
        public TouchLocationGesture(int touchLocationId = 0, TouchLocationState? triggeringTouchLocationState = null)
            : base(touchLocationId, typeof(TouchPanelDevice))
        {
            this.triggeringTouchLocationState = triggeringTouchLocationState;
        }

        #endregion

        #region Properties

        public TouchLocationState TouchLocationState
        {
            get
            {
                return this.touchLocationState;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Written by the monitor on each update that gets past its trigger check.
        /// </summary>
        internal void SetTouchLocationState(TouchLocationState value)
        {
            this.touchLocationState = value;
        }

        #endregion

        #region Properties

        public TouchLocationState? TriggeringTouchLocationState
        {
            get
            {
                return this.triggeringTouchLocationState;
            }
        }

        #endregion
    }
}
