namespace CYVEREX.Framework.UI
{
    /// <summary>
    /// 描述长度使用的类型
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// (*)使用对应的权重进行尺寸分配
        /// </summary>
        Star,

        /// <summary>
        /// 自动
        /// </summary>
        Auto,

        /// <summary>
        /// 像素
        /// </summary>
        Pixel
    }
}
