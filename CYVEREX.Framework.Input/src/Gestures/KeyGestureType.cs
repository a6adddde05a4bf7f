namespace CYVEREX.Framework.Input.Gestures
{
    /// <summary>
    /// Key transitions a gesture can react to.
    /// </summary>
    public enum KeyGestureType
    {
        KeyUp,
        KeyDown,
        KeyPress,

        /// <summary>
        /// The name the UI uses for <see cref="KeyUp"/>: once on release.
        /// </summary>
        Released = KeyUp
    }
}
