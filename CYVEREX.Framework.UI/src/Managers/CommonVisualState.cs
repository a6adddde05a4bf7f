namespace CYVEREX.Framework.UI.Managers
{
    /// <summary>
    /// 描述一个控制器的公共视觉状态
    /// </summary>
    public enum CommonVisualState
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,

        /// <summary>
        /// 指针悬浮
        /// </summary>
        Hover,

        /// <summary>
        /// 指针按下
        /// </summary>
        Down,

        /// <summary>
        /// 禁用
        /// </summary>
        Disabled
    }
}
