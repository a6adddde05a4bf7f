namespace CYVEREX.Framework.Input.Gestures
{
    /// <summary>
    /// Kinds of axis movement a gesture can react to.
    /// </summary>
    public enum AxisGestureType
    {
        Change,
        MoveUp,
        MoveDown,
        MoveLeft,
        MoveRight,

        /// <summary>
        /// Movement in any direction; used by mouse drags.
        /// </summary>
        MoveAny
    }
}
