/*
 * Wraps a touch panel gesture sample for one gesture type. The type is fixed at construction, and
 * the latest sample, stored by its monitor, supplies the positions and deltas read through the
 * properties; until a sample is set they come from a default sample.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input.Touch;

    public sealed class TouchGesture : InputGesture
    {
        #region Fields

        private readonly GestureType gestureType;
        private GestureSample sample;

        #endregion

        #region Constructors and Destructors

        public TouchGesture(GestureType gestureType)
            : base(typeof(TouchPanelDevice))
        {
            this.gestureType = gestureType;
        }

        #endregion

        #region Properties

        public Vector2 Delta
        {
            get
            {
                return this.sample.Delta;
            }
        }

        /// <summary>
        /// Second-finger delta, meaningful for two-finger gestures such as pinch in the XNA touch
        /// API.
        /// </summary>
        public Vector2 Delta2
        {
            get
            {
                return this.sample.Delta2;
            }
        }

        public GestureType GestureType
        {
            get
            {
                return this.gestureType;
            }
        }

        public Vector2 Position
        {
            get
            {
                return this.sample.Position;
            }
        }

        /// <summary>
        /// Second-finger position, read from the same sample as Delta2.
        /// </summary>
        public Vector2 Position2
        {
            get
            {
                return this.sample.Position2;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override int GetHashCode()
        {
            // Combines the base hash with the gesture type, so gestures for different types hash
            // apart.
            int hash = base.GetHashCode() * 397;
            hash = hash ^ this.gestureType.GetHashCode();

            return hash;
        }

        #endregion

        #region Methods

        internal void SetSample(GestureSample value)
        {
            this.sample = value;
        }

        #endregion
    }
}
