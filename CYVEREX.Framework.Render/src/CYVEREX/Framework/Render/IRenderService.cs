using TalriTia.Net.Annotations;
using CYVEREX.Framework.Render.Sprites;

namespace CYVEREX.Framework.Render
{
	/// <summary>
	/// 渲染服务
	/// </summary>
	public interface IRenderService
	{
		/// <summary>
		/// 渲染通道集合,确定场景渲染顺序
		/// </summary>
		[NotNull]
		RenderPassCollection RenderPassCollection { get; }

		/// <summary>
		/// 精灵层集合
		/// </summary>
		[NotNull]
		SpriteLayerCollection SpriteLayerCollection { get; }
	}
}
