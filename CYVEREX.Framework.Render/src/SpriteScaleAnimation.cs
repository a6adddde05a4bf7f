/*
 * Scale animation stepping a Vector2 from StartValue to EndValue.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Content.SpriteAnimations;

internal sealed partial class SpriteScaleAnimation : SpriteAnimation
{
  private readonly SpriteScaleAnimationData _data;
  private readonly Vector2 _step;

  public SpriteScaleAnimation([NotNull] SpriteScaleAnimationData data)
    : base(data)
  {
    this._data = data;
    // Division is per component, so (1,1) to (2,3) over 3 frames gives a step of (0.5,1).
    this._step = (data.EndValue - data.StartValue) / (float)(data.FramesCount - 1);
  }
}
