using CYVEREX.Framework.Render.Sprites;

internal sealed partial class RenderDeviceHost
{
  /// <summary>
  /// Keeps the render service's sprite layers; they are drawn in collection order.
  /// </summary>
  internal void AttachSpriteLayerCollection(SpriteLayerCollection spriteLayers)
  {
    this._spriteLayers = spriteLayers;
  }

  /// <summary>
  /// Draws every sprite layer through the shader parameter binder into the current viewport.
  /// </summary>
  internal void DrawSpriteLayers()
  {
    if (this._spriteLayers == null)
    {
      return;
    }

    foreach (SpriteLayer spriteLayer in this._spriteLayers)
    {
      spriteLayer.Draw(this._shaderParameterBinder);
    }
  }

  /// <summary>
  /// Disposes the binder once. The layers belong to the render service and are left alone.
  /// </summary>
  private void Dispose(bool disposing)
  {
    if (!disposing || this._isDisposed)
    {
      return;
    }

    this._isDisposed = true;
    this._shaderParameterBinder.Dispose();
  }
}
