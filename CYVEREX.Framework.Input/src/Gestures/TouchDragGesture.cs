/*
 * Describes a drag on one touch location: a directional or any-direction axis gesture on the touch
 * panel, carrying the distance its monitor requires before the drag counts. On each update the
 * monitor writes the latest touch location state and axis delta into it.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework.Input.Touch;

    [UsedImplicitly]
    public class TouchDragGesture : Vector2AxisGesture
    {
        #region Fields

        private int threshold;
        private TouchLocationState touchLocationState;

        #endregion

        #region Constructors and Destructors

        public TouchDragGesture(int touchLocationId, AxisGestureType gestureType, int threshold)
            : base(touchLocationId, gestureType, typeof(TouchPanelDevice))
        {
            this.SetThreshold(threshold);
        }

        #endregion

        #region Public Properties

        [UsedImplicitly]
        public int Threshold
        {
            get
            {
                return this.threshold;
            }
        }

        #endregion

        #region Properties

        [UsedImplicitly]
        public TouchLocationState TouchLocationState
        {
            get
            {
                return this.touchLocationState;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override int GetHashCode()
        {
            // Mixes the threshold into the base hash, so two drags that differ only in threshold
            // hash differently; 397 spreads the base bits before the XOR.
            int hash = base.GetHashCode() * 397;

            return hash ^ this.Threshold;
        }

        #endregion

        #region Methods

        private void SetThreshold(int value)
        {
            this.threshold = value;
        }

        /// <summary>
        /// Called by the monitor at the start of each update, whether or not the drag fires.
        /// </summary>
        internal void SetTouchLocationState(TouchLocationState value)
        {
            this.touchLocationState = value;
        }

        #endregion
    }
}
