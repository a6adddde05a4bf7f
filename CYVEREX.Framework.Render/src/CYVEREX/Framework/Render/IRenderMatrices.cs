using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Render
{
	/// <summary>
	/// 世界坐标系
	/// </summary>
	public interface IRenderMatrices
	{
		/// <summary>
		/// 设置投影矩阵
		/// </summary>
		Matrix ProjectionMatrix
		{
			// These three matrices match the arguments that Viewport.Project and Unproject take.
			get; 
			set;
		}

		/// <summary>
		/// 设置视图矩阵
		/// </summary>
		Matrix ViewMatrix
		{
			get; 
			set;
		}

		/// <summary>
		/// 设置世界坐标系
		/// </summary>
		Matrix WorldMatrix
		{
			get; 
			set;
		}	
	}
}
