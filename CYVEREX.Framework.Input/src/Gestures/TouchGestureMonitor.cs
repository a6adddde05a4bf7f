/*
 * Reports whether the touch panel's next gesture sample matches the gesture's type, and hands that
 * sample to the gesture on every update.
 */
namespace CYVEREX.Framework.Input.Gestures
{
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Extensions;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input.Touch;

    public class TouchGestureMonitor : InputGestureMonitor
    {
        #region Fields

        private readonly TouchPanelDevice device;
        private readonly TouchGesture gesture;

        #endregion

        #region Constructors and Destructors

        public TouchGestureMonitor([NotNull] TouchGesture gesture, [NotNull] TouchPanelDevice device)
            : base(gesture)
        {
            this.gesture = gesture;
            this.device = device;

            // Adds the type to the panel's enabled gestures only if it is missing, and ORs the
            // flag in so types already enabled stay enabled.
            if (!EnumExtensions.HasFlag(TouchPanelDevice.GetEnabledGestures(), gesture.GestureType))
            {
                TouchPanelDevice.SetEnabledGestures(TouchPanelDevice.GetEnabledGestures() | gesture.GestureType);
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void Update(GameTime gameTime)
        {
            GestureSample gestureSample = this.device.GetGestureSample();
            this.IsExecuted = gestureSample.GestureType == this.gesture.GestureType;
            // Stored even when the types differ, so the gesture's positions may come from a sample
            // of another type.
            this.gesture.SetSample(gestureSample);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Nothing to reset, because each update overwrites the result.
        /// </summary>
        protected override void OnClearState() { }

        #endregion
    }
}
