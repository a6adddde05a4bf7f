namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
	/// <summary>
	/// 动画状态
	/// </summary>
	public enum AnimationState
	{
		/// <summary>
		/// 未运行
		/// </summary>
		Stopped,

		/// <summary>
		/// 运行
		/// </summary>
		Playing,

		/// <summary>
		/// 暂停
		/// </summary>
		Paused
	}
}
