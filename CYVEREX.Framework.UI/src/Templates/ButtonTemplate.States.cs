namespace CYVEREX.Framework.UI.Templates
{
    using Managers;

    /// <summary>
    ///   The sprite state names a <see cref="ButtonTemplate" /> looks for in the skin.
    /// </summary>
    public partial class ButtonTemplate
    {
        private const string NormalState = CommonVisualStates.Normal;

        private const string HoverState = CommonVisualStates.Hover;

        private const string DownState = CommonVisualStates.Down;

        private const string DisabledState = CommonVisualStates.Disabled;
    }
}
