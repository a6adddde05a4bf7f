/*
 * Keeps the graphics device service and a shader parameter binder built from it, and disposes
 * through the standard pattern, with Dispose calling Dispose(true) and then suppressing
 * finalization.
 */
using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Render.Sprites;

internal sealed partial class RenderDeviceHost : IDisposable
{
  private readonly IGraphicsDeviceService _graphicsDeviceService;
  private readonly ShaderParameterBinder _shaderParameterBinder;
  private bool _isDisposed;
  private SpriteLayerCollection _spriteLayers;

  public RenderDeviceHost([NotNull] IGraphicsDeviceService graphicsDeviceService)
  {
    this._graphicsDeviceService = graphicsDeviceService;
    // The binder is built from the stored service field, so host and binder use the same device
    // source.
    this._shaderParameterBinder = new ShaderParameterBinder(this._graphicsDeviceService);
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }
}
