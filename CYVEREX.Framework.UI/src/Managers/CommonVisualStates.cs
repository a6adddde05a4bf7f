namespace CYVEREX.Framework.UI.Managers
{
    /// <summary>
    /// Names of the sprite states that show the <see cref="CommonVisualState" />s of a control.
    /// </summary>
    public static class CommonVisualStates
    {
        /// <summary>
        /// Sprite state shown in <see cref="CommonVisualState.Normal" />.
        /// </summary>
        public const string Normal = "#normal#";

        /// <summary>
        /// Sprite state shown in <see cref="CommonVisualState.Hover" />.
        /// </summary>
        public const string Hover = "#hover#";

        /// <summary>
        /// Sprite state shown in <see cref="CommonVisualState.Down" />.
        /// </summary>
        public const string Down = "#down#";

        /// <summary>
        /// Sprite state shown in <see cref="CommonVisualState.Disabled" />.
        /// </summary>
        public const string Disabled = "#disabled#";
    }
}
