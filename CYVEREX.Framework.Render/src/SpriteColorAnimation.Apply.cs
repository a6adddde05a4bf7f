using Microsoft.Xna.Framework;

internal sealed partial class SpriteColorAnimation
{
  /// <summary>
  /// Gives the target back its state's own colour.
  /// </summary>
  protected override void ApplyCurrentRotation()
  {
    this.GetTarget().SetStateColor(this.GetTarget().GetState().Color);
  }

  /// <summary>
  /// Blends from the start to the end colour over the frames; frame 0 is the start colour and the last frame the end one.
  /// </summary>
  protected override void ApplyInterpolatedRotation()
  {
    this.GetTarget().SetStateColor(Color.Lerp(this._data.StartColor, this._data.EndColor, this.GetCurrentFrame() * this._normalizedFramesCount));
  }
}
