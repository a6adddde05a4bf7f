internal sealed partial class SpriteScaleAnimation
{
  /// <summary>
  /// Gives the target back its state's own scale.
  /// </summary>
  protected override void ApplyCurrentRotation()
  {
    this.GetTarget().SetStateScale(this.GetTarget().GetState().Scale);
  }

  /// <summary>
  /// Steps from the start to the end scale over the frames.
  /// </summary>
  protected override void ApplyInterpolatedRotation()
  {
    this.GetTarget().SetStateScale(this._data.StartValue + this._step * this.GetCurrentFrame());
  }
}
