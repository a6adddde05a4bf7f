namespace CYVEREX.Framework.Input.States
{
    using System;
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Defines the class for describing a specific axis state of a device which uses a floating point, double point or a point axis. Specifies the value type used by axis state.
    /// </summary>
    /// <typeparam name="TAxis">The value type of the axis state. Possible types are <see cref="Single"/>, <see cref="Double"/>, <see cref="Point"/> and <see cref="Vector2"/>.</typeparam>
    public abstract class AxisState<TAxis> : IAxisState
    {
        /// <summary>
        /// Gets the data type of the values which are provided by this axis state.
        /// </summary>
        [NotNull]
        public Type AxisType
        {
            // Lets callers check the value type before casting an IAxisState to AxisState of that
            // type.
            get => typeof(TAxis);
        }

        /// <summary>
        /// Gets the current value of this device axis state.
        /// </summary>
        public abstract TAxis CurrentValue
        {
            // Implementations set this only in UpdateState, so it stays fixed between updates.
            get;
        }

        /// <summary>
        /// Determines whether the axis state has been changed since the last state update.
        /// </summary>
        /// <returns><c>true</c> if this axis state has been changed, otherwise <c>false</c>.</returns>
        public abstract bool HasChanged();

        /// <summary>
        /// Gets the difference between the previous state and the current state.
        /// </summary>
        public abstract TAxis AxisDelta
        {
            // Implementations either compute this on read or cache it in UpdateState. A cached
            // value may differ from Current minus Previous after adjustments.
            get;
        }

        /// <summary>
        /// Gets the previous value of this device axis state.
        /// </summary>
        public abstract TAxis PreviousValue
        {
            // Holds the value from before the latest UpdateState.
            get;
        }

        /// <summary>
        /// Updates the current state of this axis state and furthermore all internal states that are necessary for correct tracking of input changes.
        /// </summary>
        /// <param name="gameTime">The time passed since the last call to <see cref="Game.Update(GameTime)"/>.</param>
        public abstract void UpdateState([NotNull] GameTime gameTime);
    }
}
