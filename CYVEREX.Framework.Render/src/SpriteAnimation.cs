using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Render.Sprites;

/// <summary>
/// Plays frames 0 to FramesCount - 1 of one animation against its target render state, one frame every
/// <c>_duration</c> milliseconds of play time. <c>_speed</c> is the play speed: it scales the
/// elapsed time and is 1 until <see cref="Play"/> sets it.
/// </summary>
internal abstract partial class SpriteAnimation
{
  /// <summary>
  /// Gets the animation's own loop setting, which a play without a loop override falls back to.
  /// </summary>
  public bool Looped
  {
    get { return this._data.IsLooped; }
  }

  /// <summary>
  /// Gets the play state.
  /// </summary>
  public AnimationState State
  {
    get { return this._state; }
  }

  internal void Initialize([NotNull] SpriteRenderState target)
  {
    this._target = target;
  }

  /// <summary>
  /// Plays from the current frame, which is applied at once.
  /// </summary>
  internal void Play(bool looped, float speed)
  {
    this._isLooped = looped;
    this._speed = speed;
    this._state = AnimationState.Playing;
    this.ApplyInterpolatedRotation();
  }

  internal void Pause()
  {
    this._state = AnimationState.Paused;
  }

  /// <summary>
  /// Stops at the first frame and gives the target back its state value.
  /// </summary>
  internal void Stop()
  {
    this._state = AnimationState.Stopped;
    this.Rewind();
    this.ApplyCurrentRotation();
  }

  /// <summary>
  /// Goes back to the first frame and applies it; the play state is kept.
  /// </summary>
  internal void Restart()
  {
    this.Rewind();
    this.ApplyInterpolatedRotation();
  }

  /// <summary>
  /// While playing, steps one frame for every <c>_duration</c> milliseconds of scaled elapsed time. At an end an
  /// alternating animation turns back, a looped one starts again, and any other stops on its last frame. An
  /// alternating animation ends when it is back on the first frame.
  /// </summary>
  internal void Update([NotNull] GameTime gameTime)
  {
    if (this._state != AnimationState.Playing)
    {
      return;
    }

    this._stateUpdateTimestamp += (long)(gameTime.ElapsedGameTime.TotalMilliseconds * this._speed);

    long duration = Math.Max(this._duration, 1);
    while (this._state == AnimationState.Playing && this._stateUpdateTimestamp >= duration)
    {
      this._stateUpdateTimestamp -= duration;
      this.StepFrame();
    }
  }

  [NotNull]
  protected SpriteRenderState GetTarget()
  {
    return this._target;
  }

  protected int GetCurrentFrame()
  {
    return this._currentFrame;
  }

  private void Rewind()
  {
    this._currentFrame = 0;
    this._direction = 1;
    this._stateUpdateTimestamp = 0;
  }

  private void StepFrame()
  {
    int nextFrame = this._currentFrame + this._direction;

    if (nextFrame < 0 || nextFrame >= this._framesCount)
    {
      if (this._isInverted && this._direction > 0)
      {
        this._direction = -1;
      }
      else if (this._isLooped)
      {
        this._direction = 1;
      }
      else
      {
        this._state = AnimationState.Stopped;
        return;
      }

      nextFrame = this._isInverted ? this._currentFrame + this._direction : 0;
    }

    this._currentFrame = nextFrame;
    this.ApplyInterpolatedRotation();
  }
}
