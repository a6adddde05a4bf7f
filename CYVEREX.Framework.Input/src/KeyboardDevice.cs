namespace CYVEREX.Framework.Input
{
    using System;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using CYVEREX.Framework.Input.Gestures;
    using CYVEREX.Framework.Input.States;

    /// <summary>
    /// Defines the class for handling keyboard devices to update and read the current keyboard device state.
    /// </summary>
    public sealed class KeyboardDevice : InputDevice,
        IDeviceState<KeyboardState>
    {
        // The keys state.
        private readonly KeyboardKeysState keysState;

        /// <summary>
        /// Snapshot taken in UpdateState. Key queries read it, so they reflect the last update, not
        /// the live keyboard.
        /// </summary>
        private KeyboardState currentState;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardDevice"/> class.
        /// </summary>
        public KeyboardDevice()
            : base("Keyboard", null)
        {
            // keysState keeps this device and reads CurrentState on each query. It needs no
            // refresh of its own after an update.
            this.keysState = new KeyboardKeysState(this);
            this.SetKeysState(this.keysState);
        }

        /// <summary>
        /// Gets the current state of this device.
        /// </summary>
        /// <returns>The <see cref="KeyboardState"/> object that represents the state of this device.</returns>
        public KeyboardState CurrentState
        {
            get => this.currentState;
        }

        private void SetCurrentState(KeyboardState newState)
        {
            this.currentState = newState;
        }

        /// <summary>
        /// Gets the connection status of this input device and indicates if the input device is currently plugged or connected.
        /// </summary>
        public override bool IsConnected
        {
            // Always true: a keyboard is never reported as disconnected.
            get => true;
        }

        /// <summary>
        /// Creates a new gesture monitor for the specified gesture.
        /// </summary>
        /// <typeparam name="TInputGesture">The type of the input gesture.</typeparam>
        /// <param name="gesture">The gesture that defines the behavior of the gesture monitor.</param>
        /// <returns>A enw instance of the <see cref="InputGestureMonitor"/> class.</returns>
        protected override InputGestureMonitor CreateGestureMonitor<TInputGesture>(TInputGesture gesture)
        {
            // Only KeyGesture<Keys> is accepted. Any other gesture type falls through to the
            // NotSupportedException.
            if (gesture is KeyGesture<Keys> keyGesture)
            {
                return new KeyGestureMonitor<Keys>(keyGesture, this.keysState);
            }

            throw new NotSupportedException("The specified input gesture type is not supported by this device!");
        }

        /// <summary>
        /// Updates the current state of this device and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        protected override void UpdateState()
        {
            // One read per update. Every key query until the next update sees this same state.
            this.SetCurrentState(Keyboard.GetState());
        }
    }
}
