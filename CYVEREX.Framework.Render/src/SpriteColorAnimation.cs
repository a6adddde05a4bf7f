/*
 * Colour animation built on the base frame timing.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Render.Content.SpriteAnimations;

internal sealed partial class SpriteColorAnimation : SpriteAnimation
{
  private readonly SpriteColorAnimationData _data;
  private readonly float _normalizedFramesCount;

  public SpriteColorAnimation([NotNull] SpriteColorAnimationData data)
    : base(data)
  {
    this._data = data;
    // Caches the fraction per step, e.g. 5 frames give 1/4 = 0.25; one frame divides by zero and
    // gives infinity.
    this._normalizedFramesCount = 1f / (this._data.FramesCount - 1);
  }
}
