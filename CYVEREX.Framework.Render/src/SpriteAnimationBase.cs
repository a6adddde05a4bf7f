/*
 * Common state for sprite animations. The constructor copies frame count, loop flag and direction
 * from the animation data, starts at speed 1 and precomputes one frame's duration. Subclasses
 * decide how the current and interpolated rotation reach the target.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Render.Sprites;

internal abstract partial class SpriteAnimation
{
  private readonly SpriteAnimationData _data;
  private readonly long _duration;
  private readonly int _framesCount;
  private readonly bool _isInverted;
  private int _currentFrame;
  private int _direction = 1;
  private bool _isLooped;
  private float _speed;
  private AnimationState _state;
  private long _stateUpdateTimestamp;
  private SpriteRenderState _target;

  protected SpriteAnimation([NotNull] SpriteAnimationData data)
  {
    this._data = data;
    this._framesCount = data.FramesCount;
    this._isLooped = this._data.IsLooped;
    // Only the Alternate direction marks the animation as inverted.
    this._isInverted = this._data.Direction == AnimationDirection.Alternate;
    this._speed = 1;
    // The total duration is scaled by 1000, truncated to long and split evenly over the frames, so
    // 2.5 with 10 frames gives 2500 / 10 = 250; a frame count of zero throws here.
    this._duration = (long)(this._data.Duration * 1000) / this._framesCount;
  }

  protected abstract void ApplyCurrentRotation();

  protected abstract void ApplyInterpolatedRotation();
}
