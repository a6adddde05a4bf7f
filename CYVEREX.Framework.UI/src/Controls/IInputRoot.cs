using CYVEREX.Framework.Input;

namespace CYVEREX.Framework.UI.Controls
{
    /// <summary>
    /// 输入映射根命令接口
    /// </summary>
    public interface IInputRoot
    {
        /// <summary>
        /// 添加输入映射
        /// </summary>
        /// <param name="mappings">输入映射</param>
        void AddMappings(InputCommandMappingCollection mappings);

        /// <summary>
        /// 移除输入映射
        /// </summary>
        /// <param name="mappings">输入映射</param>
        void RemoveMappings(InputCommandMappingCollection mappings);
    }
}
