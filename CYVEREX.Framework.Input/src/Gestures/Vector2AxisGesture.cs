/*
 * Base for gestures driven by a two-dimensional axis. It holds the per-frame delta and the current
 * and previous axis values, which monitors write after each update and callers read. The two
 * constructors differ only in whether a gesture type is given.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using System;
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;

    public abstract class Vector2AxisGesture : AxisGesture
    {
        #region Fields

        private Vector2 axisDelta;
        private Vector2 currentAxisValue;
        private Vector2 previousAxisValue;

        #endregion

        #region Constructors and Destructors

        protected Vector2AxisGesture([NotNull] object axisId, [NotNull] Type deviceType)
            : base(axisId, deviceType)
        {
        }

        protected Vector2AxisGesture([NotNull] object axisId, AxisGestureType gestureType, [NotNull] Type deviceType)
            : base(axisId, gestureType, deviceType)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by monitors, which may zero it when there is no movement without touching the
        /// current and previous values.
        /// </summary>
        public Vector2 AxisDelta
        {
            get
            {
                return this.axisDelta;
            }

            set
            {
                this.axisDelta = value;
            }
        }

        public Vector2 CurrentAxisValue
        {
            get
            {
                return this.currentAxisValue;
            }

            set
            {
                this.currentAxisValue = value;
            }
        }

        public Vector2 PreviousAxisValue
        {
            get
            {
                return this.previousAxisValue;
            }

            set
            {
                this.previousAxisValue = value;
            }
        }

        #endregion
    }
}
