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
    /// Defines the class for handling mouse devices to update and read the current mouse device state.
    /// </summary>
    public sealed class MouseDevice : InputDevice
    {
        /// <summary>
        /// The id of the cursor position axis state.
        /// </summary>
        public const string AxisCursorPosition = "CursorPositionAxis";

        /// <summary>
        /// The id of the scroll wheel axis state.
        /// </summary>
        public const string AxisCursorScroll = "CursorScrollAxis";

        // The cursor state.
        private readonly MouseCursorState cursorState;

        // The keys state.
        private readonly MouseKeysState keysState;

        /// <summary>
        /// Snapshot taken in UpdateState. The keys, cursor and scroll states read it through
        /// CurrentState, so they must update after this device.
        /// </summary>
        private MouseState currentState;

        /// <summary>
        /// Initializes a new instance of the <see cref="MouseDevice"/> class.
        /// </summary>
        /// <param name="playerIndex">The player index that has this device assigned.</param>
        /// <param name="gameWindow">The XNA game window.</param>
        public MouseDevice(PlayerIndex playerIndex, [NotNull] GameWindow gameWindow)
            : base("Mouse", playerIndex)
        {
            // Checked here because the cursor state built below needs the window for locking and
            // wrapping.
            Validate.ArgumentNotNull(gameWindow, nameof(gameWindow));

            this.keysState = new MouseKeysState(this);
            this.SetKeysState(this.keysState);
            // MouseCursorState reads CurrentState in its constructor. No update has run yet, so it
            // starts from the default MouseState.
            this.cursorState = new MouseCursorState(this, gameWindow);
            // Gesture monitors use this same instance. Clamping or wrapping done here is seen by
            // cursor and drag gestures.
            this.AddAxisState(MouseDevice.AxisCursorPosition, this.cursorState);
            this.AddAxisState(MouseDevice.AxisCursorScroll, new MouseScrollState(this));
        }

        /// <summary>
        /// Gets the current state of this device.
        /// </summary>
        /// <returns>The <see cref="MouseState"/> object that represents the state of this device.</returns>
        public MouseState CurrentState
        {
            get => this.currentState;
        }

        private void SetCurrentState(MouseState newState)
        {
            this.currentState = newState;
        }

        /// <summary>
        /// Gets the connection status of this input device and indicates if the input device is currently plugged or connected.
        /// </summary>
        public override bool IsConnected
        {
            // Always true: a mouse is never reported as disconnected.
            get => true;
        }

        /// <summary>
        /// Gets or sets a value controlling whether the cursor is locked in window bounds or not.
        /// </summary>
        public bool LockCursorToWindow
        {
            get => this.cursorState.LockCursorToWindow;
            // Forwarded to the cursor state. It takes effect at that state's next update.
            set => this.cursorState.LockCursorToWindow = value;
        }

        /// <summary>
        /// Gets or sets a value that determines whether to stop the mouse cursor when it hits the border of the window.
        /// The default value is <c>true</c> to stop, otherwise the mouse cursor is wrapped around the border of the window.
        /// </summary>
        public bool StopOnWindowBorders
        {
            get => this.cursorState.StopOnWindowBorders;
            // Only consulted while LockCursorToWindow is true. It chooses clamping (true) or
            // wrapping (false).
            set => this.cursorState.StopOnWindowBorders = value;
        }

        /// <summary>
        /// Sets the cursor position to the specified location in screen coords.
        /// </summary>
        /// <param name="screenX">The horizontal-coord for the new position in screen space.</param>
        /// <param name="screenY">The vertical-coord for the new position in screen space.</param>
        public static void SetCursorPosition(int screenX, int screenY)
        {
            // Static: it moves the system cursor, but CurrentState keeps the old position until
            // the next UpdateState.
            Mouse.SetPosition(screenX, screenY);
        }

        /// <summary>
        /// Creates a new gesture monitor for the specified gesture.
        /// </summary>
        /// <typeparam name="TInputGesture">The type of the input gesture.</typeparam>
        /// <param name="gesture">The gesture that defines the behavior of the gesture monitor.</param>
        /// <returns>A enw instance of the <see cref="InputGestureMonitor"/> class.</returns>
        protected override InputGestureMonitor CreateGestureMonitor<TInputGesture>(TInputGesture gesture)
        {
            // Gesture types are tried in this order and the first match wins. Key and drag
            // monitors get both the keys and cursor states.
            if (gesture is MouseKeyGesture keyGesture)
            {
                return new MouseKeyGestureMonitor(keyGesture, this.keysState, this.cursorState);
            }

            if (gesture is MouseCursorGesture cursorGesture)
            {
                return new Vector2AxisGestureMonitor(cursorGesture, this.cursorState);
            }

            if (gesture is MouseDragGesture dragGesture)
            {
                return new MouseDragGestureMonitor(dragGesture, this.keysState, this.cursorState);
            }

            // A gesture type not matched above is rejected rather than ignored.
            throw new NotSupportedException("The specified input gesture type is not supported by this device!");
        }

        /// <summary>
        /// Updates the current state of this device and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        protected override void UpdateState()
        {
            // One read per update. Axis and key states derive their values from this snapshot.
            this.SetCurrentState(Mouse.GetState());
        }
    }
}
