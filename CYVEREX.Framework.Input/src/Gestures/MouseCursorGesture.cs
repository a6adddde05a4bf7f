namespace CYVEREX.Framework.Input.Gestures
{
    /// <summary>
    /// Executes on any change of the mouse cursor position. All instances share one axis, so equal
    /// cursor gestures merge into one mapping.
    /// </summary>
    public sealed class MouseCursorGesture : Vector2AxisGesture
    {
        #region Constructors and Destructors

        public MouseCursorGesture()
            : base(MouseDevice.AxisCursorPosition, typeof(MouseDevice))
        {
        }

        #endregion
    }
}
