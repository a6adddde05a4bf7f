namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The representation of a specific keys state of a device, which uses <see cref="Keys"/> as representation of any device keys. This is a sealed class.
    /// </summary>
    public sealed class KeyboardKeysState : KeysState<Keys>
    {
        /// <summary>
        /// Depends only on IDeviceState of KeyboardState, so any source of a KeyboardState can back
        /// these queries.
        /// </summary>
        private readonly IDeviceState<KeyboardState> device;

        internal KeyboardKeysState([NotNull] IDeviceState<KeyboardState> device)
        {
            this.device = device;
        }

        /// <summary>
        /// Determines whether the specified key is in down state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in down state, otherwise <c>false</c>.</returns>
        public override bool IsKeyDown(Keys key)
        {
            // Reads CurrentState on every call; nothing is cached here.
            return this.device.CurrentState.IsKeyDown(key);
        }

        /// <summary>
        /// Determines whether the specified key is in up state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in up state, otherwise <c>false</c>.</returns>
        public override bool IsKeyUp(Keys key)
        {
            // Asks the state for up directly rather than negating IsKeyDown.
            return this.device.CurrentState.IsKeyUp(key);
        }
    }
}
