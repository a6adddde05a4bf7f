namespace CYVEREX.Framework.Input.Gestures
{
    /// <summary>
    /// Key transitions a gesture can react to.
    /// </summary>
    public enum KeyGestureType
    {
        KeyUp,
        KeyDown,
        KeyPress
    }
}
