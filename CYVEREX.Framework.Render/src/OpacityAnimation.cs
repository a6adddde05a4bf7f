/*
 * Fades a sprite's state opacity linearly from StartValue to EndValue over FramesCount frames,
 * clamping each result to the range 0 to 1. The current-rotation step instead writes back the
 * opacity stored on the target's state.
 */
using TalriTia.Net.Annotations;

using CYVEREX.Framework.Render.Content.SpriteAnimations;

internal sealed class OpacityAnimation : SpriteAnimation
{
	private readonly SpriteOpacityAnimationData spriteOpacityAnimationData;
	private readonly float valueChange;

	public OpacityAnimation([NotNull] SpriteOpacityAnimationData spriteOpacityAnimationData) : base(spriteOpacityAnimationData)
	{
		this.spriteOpacityAnimationData = spriteOpacityAnimationData;
		// The difference is spread over FramesCount - 1 steps so the last frame lands on EndValue;
		// for example, 0 to 1 over 5 frames gives 0.25 per frame.
		this.valueChange = (spriteOpacityAnimationData.EndValue - spriteOpacityAnimationData.StartValue) / (spriteOpacityAnimationData.FramesCount - 1);
	}

	protected override void ApplyCurrentRotation()
	{
		this.GetTarget().SetStateOpacity(this.GetTarget().GetState().Opacity);
	}

	protected override void ApplyInterpolatedRotation()
	{
		float value = this.spriteOpacityAnimationData.StartValue + this.valueChange * this.GetCurrentFrame();
		if (value < 0)
		{
			value = 0;
		}
		if (value > 1)
		{
			value = 1;
		}
		this.GetTarget().SetStateOpacity(value);
	}
}
