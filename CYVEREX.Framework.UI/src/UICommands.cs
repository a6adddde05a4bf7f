using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Input.Gestures;

namespace CYVEREX.Framework.UI
{
    /// <summary>
    /// UI命令类
    /// </summary>
    public static class UICommands
    {
        /// <summary>
        /// 控制器输入命令
        /// </summary>
        public static readonly RoutedCommand<InputGesture> InputCommand = new RoutedCommand<InputGesture>(
            "InputCommand", typeof(UICommands), CommandRoutingStrategy.Waterfall, HierarchyRange.AfterSelf, true);
    }
}
