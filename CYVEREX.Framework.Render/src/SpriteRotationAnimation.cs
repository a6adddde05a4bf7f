/*
 * Rotates the target sprite from StartValue toward EndValue, one even step per frame.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Render.Content.SpriteAnimations;

internal sealed class SpriteRotationAnimation : SpriteAnimation
{
  private readonly SpriteRotationAnimationData _data;
  private readonly float _step;

  public SpriteRotationAnimation([NotNull] SpriteRotationAnimationData data)
    : base(data)
  {
    this._data = data;
    // The change is spread over FramesCount - 1 gaps so the last frame reaches EndValue; 0 to 90
    // over 4 frames gives 30.
    this._step = (data.EndValue - data.StartValue) / (data.FramesCount - 1);
  }

  protected override void ApplyCurrentRotation()
  {
    // Reapplies the rotation stored in the target's current state, with no interpolation.
    this.GetTarget().SetStateRotation(this.GetTarget().GetState().Rotation);
  }

  protected override void ApplyInterpolatedRotation()
  {
    // Frame 2 of the example above gives 0 + 30 * 2 = 60.
    this.GetTarget().SetStateRotation(this._data.StartValue + this._step * this.GetCurrentFrame());
  }
}
