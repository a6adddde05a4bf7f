namespace CYVEREX.Framework.Input.States
{
    using System;
    using TalriTia.Net.Annotations;

    /// <summary>
    /// Defines the class for describing a specific state which uses a boolean for key address. Specifies the value type used by keys state.
    /// </summary>
    /// <typeparam name="TKeys">The type of key which is used to address certain keys on the related device.</typeparam>
    public abstract class KeysState<TKeys> : IKeysState
    {
        /// <summary>
        /// Gets the data type of keys used for addressing the single input keys.
        /// </summary>
        [NotNull]
        public Type KeysType
        {
            // Lets callers check the key type before casting an IKeysState to KeysState of that
            // type. Implementations answer IsKeyDown and IsKeyUp separately.
            get => typeof(TKeys);
        }

        /// <summary>
        /// Determines whether the specified key is in down state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in down state, otherwise <c>false</c>.</returns>
        public abstract bool IsKeyDown(TKeys key);

        /// <summary>
        /// Determines whether the specified key is in up state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in up state, otherwise <c>false</c>.</returns>
        public abstract bool IsKeyUp(TKeys key);
    }
}
