using System;

namespace CYVEREX.Framework.Render.Sprites
{
	/// <summary>
	/// 表示绘制精灵时所需的独特排序顺序
	/// </summary>
	[Flags]
	public enum SpriteSortModes
	{
		/// <summary>
		/// 精灵在<see cref="SpriteBatch.End" />提交，无需排序
		/// </summary>
		None,

		/// <summary>
		/// 精灵按升序层深度(从0.0至1.0)
		/// </summary>
		BackToFront,

		/// <summary>
		/// 精灵按降序层深度(从1.0至0.0)
		/// </summary>
		FrontToBack
	}
}
