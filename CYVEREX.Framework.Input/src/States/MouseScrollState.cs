namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The representation of a specific state of the scroll wheel of a mouse, which uses an integer as scroll wheel representation. This is a sealed class.
    /// </summary>
    public sealed class MouseScrollState : AxisState<int>
    {
        // The mouse instance.
        private readonly MouseDevice mouseDevice;

        // The current scroll wheel state.
        private int currentValue;

        // The scroll wheel state of the previous update.
        private int previousValue;

        // The scroll wheel difference between the two states.
        private int axisDelta;

        internal MouseScrollState([NotNull] MouseDevice mouseDevice)
        {
            // Values start at zero. No first-frame reset exists here, so the first delta equals
            // the whole ScrollWheelValue accumulated so far.
            this.mouseDevice = mouseDevice;
        }

        /// <summary>
        /// Gets the difference between the previous state and the current state.
        /// </summary>
        public override int AxisDelta
        {
            get => this.axisDelta;
        }

        /// <summary>
        /// Gets the current value of this axis state.
        /// </summary>
        public override int CurrentValue
        {
            get => this.currentValue;
        }

        /// <summary>
        /// Gets the previous value of this device axis state.
        /// </summary>
        public override int PreviousValue
        {
            get => this.previousValue;
        }

        /// <summary>
        /// Determines whether the axis state has been changed since the last state update.
        /// </summary>
        /// <returns><c>true</c> if this axis state has been changed, otherwise <c>false</c>.</returns>
        public override bool HasChanged()
        {
            // True for any nonzero movement in either direction since the previous update.
            return this.axisDelta != 0;
        }

        /// <summary>
        /// Updates the current state of this axis state and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        /// <param name="gameTime">The time passed since the last call to <see cref="Game.Update(GameTime)"/>.</param>
        public override void UpdateState([NotNull] GameTime gameTime)
        {
            // The old value must be saved before the new read overwrites it.
            this.previousValue = this.currentValue;
            this.currentValue = this.mouseDevice.CurrentState.ScrollWheelValue;
            // ScrollWheelValue is cumulative, so the difference is the scroll in this update. For
            // example, 240 then 360 gives 120.
            this.axisDelta = this.currentValue - this.previousValue;
        }
    }
}
