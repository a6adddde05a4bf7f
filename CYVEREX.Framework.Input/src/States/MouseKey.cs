namespace CYVEREX.Framework.Input.States
{
    /// <summary>
    /// These match the button properties of the XNA MouseState.
    /// </summary>
    public enum MouseKey
    {
        LeftButton,
        MiddleButton,
        RightButton,
        XButton1,
        XButton2,

        /// <summary>
        /// The name the UI uses for <see cref="LeftButton"/>.
        /// </summary>
        Left = LeftButton
    }
}
