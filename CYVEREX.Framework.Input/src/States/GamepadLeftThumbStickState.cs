namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The representation of a specific state of the left thumb stick of a gamepad, which uses a <see cref="Vector2"/> as left thumb stick representation. This is a sealed class.
    /// </summary>
    public sealed class GamepadLeftThumbStickState : AxisState<Vector2>
    {
        // The gamepad instance.
        private readonly GamepadDevice gamepadDevice;

        // The current two dim stick state.
        private Vector2 currentValue;

        // The two dim stick state of the previous update.
        private Vector2 previousValue;

        /// <summary>
        /// Both values start at zero until the first update. The first delta is then the stick
        /// position itself.
        /// </summary>
        internal GamepadLeftThumbStickState([NotNull] GamepadDevice gamepadDevice)
        {
            this.gamepadDevice = gamepadDevice;
        }

        /// <summary>
        /// Gets the difference between the previous state and the current state.
        /// </summary>
        public override Vector2 AxisDelta
        {
            // Computed on each read. For example, previous (0.2, 0) and current (0.5, 0.1) give
            // (0.3, 0.1).
            get => this.currentValue - this.previousValue;
        }

        /// <summary>
        /// Gets the current value of this axis state.
        /// </summary>
        public override Vector2 CurrentValue
        {
            get => this.currentValue;
        }

        /// <summary>
        /// Gets the previous value of this device axis state.
        /// </summary>
        public override Vector2 PreviousValue
        {
            get => this.previousValue;
        }

        /// <summary>
        /// Determines whether the axis state has been changed since the last state update.
        /// </summary>
        /// <returns><c>true</c> if this axis state has been changed, otherwise <c>false</c>.</returns>
        public override bool HasChanged()
        {
            // Exact float comparison, so any difference in the reported stick value counts as a
            // change.
            return this.currentValue != this.previousValue;
        }

        /// <summary>
        /// Updates the current state of this axis state and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        /// <param name="gameTime">The time passed since the last call to <see cref="Game.Update(GameTime)"/>.</param>
        public override void UpdateState([NotNull] GameTime gameTime)
        {
            // The old current must move to previous before it is overwritten. Reversing these
            // lines would make every delta zero.
            this.previousValue = this.currentValue;
            // Reads the device snapshot, so the device must update before this state.
            this.currentValue = this.gamepadDevice.CurrentState.ThumbSticks.Left;
        }
    }
}
