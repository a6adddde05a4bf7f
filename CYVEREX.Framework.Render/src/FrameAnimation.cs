/*
 * Drives a sprite's frame index from frame animation data. The interpolated step sets the index to
 * StartFrame plus frameStep times the base class's current frame, so frames run forward or
 * backward depending on which end is larger. The current-rotation step resets the index to 0.
 */
using TalriTia.Net.Annotations;

using CYVEREX.Framework.Render.Content.SpriteAnimations;

internal sealed class FrameAnimation : SpriteAnimation
{
	private readonly SpriteFrameAnimationData spriteFrameAnimationData;
	private readonly int frameStep = 1;

	public FrameAnimation([NotNull] SpriteFrameAnimationData spriteFrameAnimationData) : base(spriteFrameAnimationData)
	{
		this.spriteFrameAnimationData = spriteFrameAnimationData;

		// -1 makes frames count down. For example, with StartFrame 5 and EndFrame 2, a current frame of 2
		// gives frame 3.
		if (spriteFrameAnimationData.StartFrame > spriteFrameAnimationData.EndFrame)
		{
			this.frameStep = -1;
		}
	}

	protected override void ApplyCurrentRotation()
	{
		this.GetTarget().CurrentFrameIndex = 0;
	}

	protected override void ApplyInterpolatedRotation()
	{
		// Counting forward with StartFrame 2 and current frame 3 gives index 2 + 1*3 = 5.
		this.GetTarget().CurrentFrameIndex = this.spriteFrameAnimationData.StartFrame + this.frameStep*this.GetCurrentFrame();
	}
}
