namespace CYVEREX.Framework.Utils
{
    /// <summary>
    /// Names of the sprite states that show the two states of a toggle.
    /// </summary>
    public static class ToggleVisualStates
    {
        /// <summary>
        /// Sprite state shown while the toggle is on.
        /// </summary>
        public const string Toggled = "#toggled#";

        /// <summary>
        /// Sprite state shown while the toggle is off.
        /// </summary>
        public const string Untoggled = "#untoggled#";
    }
}
