namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
	/// <summary>
	/// 动画运行方式
	/// </summary>
	public enum AnimationDirection
	{
		/// <summary>
		/// 正常循环
		/// </summary>
		Normal,

		/// <summary>
		/// 交替播放
		/// </summary>
		Alternate
	}
}
