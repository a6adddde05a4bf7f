namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The representation of a specific keys state of a device, which uses <see cref="Buttons"/> as representation of any device keys. This is a sealed class.
    /// </summary>
    public sealed class GamepadKeysState : KeysState<Buttons>
    {
        /// <summary>
        /// Holds no copy of button data. Each query reads the device's CurrentState.
        /// </summary>
        private readonly GamepadDevice device;

        internal GamepadKeysState([NotNull] GamepadDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Determines whether the specified key is in down state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in down state, otherwise <c>false</c>.</returns>
        public override bool IsKeyDown(Buttons key)
        {
            // Answers from the device's last snapshot, so it matches what the device read at its
            // last update.
            return this.device.CurrentState.IsButtonDown(key);
        }

        /// <summary>
        /// Determines whether the specified key is in up state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in up state, otherwise <c>false</c>.</returns>
        public override bool IsKeyUp(Buttons key)
        {
            // Asks the state for up directly rather than negating IsKeyDown.
            return this.device.CurrentState.IsButtonUp(key);
        }
    }
}
