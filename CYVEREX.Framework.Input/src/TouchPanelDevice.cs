/*
 * Reads the XNA touch panel once per update, storing the raw touch collection as the current state
 * and draining every queued gesture into one merged gesture sample. Four touch-location axis
 * states, keyed 0 to 3, are registered at construction. Monitors for touch-location and drag
 * gestures get the matching axis state, while whole-panel gesture monitors get the device, which
 * exposes the merged sample through GetGestureSample. Connection status follows the latest touch
 * collection.
 */
using System;

using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Input.Gestures;
using CYVEREX.Framework.Input.States;
using TouchLocationState = CYVEREX.Framework.Input.States.TouchLocationState;

namespace CYVEREX.Framework.Input
{

    public class TouchPanelDevice: InputDevice
    {

        /// <summary>
        /// Touch collection stored by the most recent UpdateState call.
        /// </summary>
        private TouchCollection _currentState;

        /// <summary>
        /// Merged sample from the last update, or an empty sample when nothing was read or no
        /// gestures are enabled.
        /// </summary>
        private GestureSample _gesture;

        /// <summary>
        /// The number of touch locations tracked, each one an axis state keyed by its index.
        /// </summary>
        private const int TouchLocationCount = 4;

        public TouchPanelDevice(PlayerIndex playerIndex) : base("TouchPanelDevice", playerIndex)
        {
            for (int i = 0; i < TouchLocationCount; i++)
            {
                AddAxisState(i, new TouchLocationState(this, i));
            }
        }

        public TouchCollection CurrentState
        {
            get { return _currentState; }
        }

        #region InputDevice

        private void UpdateTouchCollection(TouchCollection state)
        {
            _currentState = state;
         }
        #endregion

        #region IInputDevice

        public override bool IsConnected
        {
            get
            {
                return this.CurrentState.IsConnected;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Enabled gestures are a static TouchPanel setting, so changing them affects every device,
        /// not just this instance.
        /// </summary>
        internal static GestureType GetEnabledGestures()
        {
            return TouchPanel.EnabledGestures;
        }

        internal static void SetEnabledGestures(GestureType gestures)
        {
            TouchPanel.EnabledGestures = gestures;
        }

        internal GestureSample GetGestureSample()
        {
            return _gesture;
        }

        private void UpdateGestureState(GestureSample gesture)
        {
            _gesture = gesture;
        }

        #endregion // private methods

        #region InputDevice

        protected override InputGestureMonitor CreateGestureMonitor<TInputGesture>(TInputGesture gesture)
        {

           TouchLocationGesture touchLocationGesture = gesture as TouchLocationGesture;
            if (touchLocationGesture != null)
            {
                // The axis id selects one of the states the constructor registered under keys 0 to
                // 3, and the cast assumes that entry is a TouchLocationState.
                IAxisState axisState = this.AxisStates[touchLocationGesture.AxisId];
                return new TouchLocationGestureMonitor(touchLocationGesture, (TouchLocationState)axisState);
            }

            TouchGesture touchGesture = gesture as TouchGesture;
            if (touchGesture != null)
            {
                return new TouchGestureMonitor(touchGesture, this);
            }

            TouchDragGesture touchDragGesture = gesture as TouchDragGesture;
            if (touchDragGesture != null)
            {
                IAxisState axisState = this.AxisStates[touchDragGesture.AxisId];
                return new TouchDragGestureMonitor(touchDragGesture, (TouchLocationState)axisState);
            }

            // Any other gesture type has no touch monitor and is rejected here.
            throw new NotSupportedException("could not find an appropriate gesture monitor for the specified input gesture");

        }

        protected override void UpdateState()
        {
            UpdateTouchCollection(TouchPanel.GetState());

            GestureSample sample = new GestureSample();
            bool updated = false;
            var delta = Vector2.Zero;
            var delta2 = Vector2.Zero;
            // With no gestures enabled, the stored sample is cleared to an empty sample.
            if (TouchPanel.EnabledGestures == GestureType.None)
            {
                UpdateGestureState(new GestureSample());
                return;
            }
            // Drains every queued gesture so none carry into the next frame; only the last
            // sample's type, timestamp and positions are kept.
            while (TouchPanel.IsGestureAvailable)
            {
                sample = TouchPanel.ReadGesture();
                // Deltas are summed over all drained samples; for example, drags of (3,0) and
                // (2,1) give (5,1).
                delta += sample.Delta;
                delta2 += sample.Delta2;
                updated = true;
            }

            // With no sample read, an empty sample is stored; otherwise the last sample is rebuilt
            // with the summed deltas.
            UpdateGestureState(!updated
                ? new GestureSample()
                : new GestureSample(
                    sample.GestureType,
                    sample.Timestamp,
                    sample.Position, sample.Position2, delta, delta2));
        }
        #endregion
    }

}
