using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.Render.Sprites;

internal sealed class RenderService : IRenderService
{
  private readonly GraphicsDeviceManager _graphicsManager;
  private readonly RenderDeviceHost _renderContext;
  private readonly RenderView _renderView;

  public RenderService([NotNull] GraphicsDeviceManager graphicsManager, [NotNull] RenderDeviceHost renderContext, [NotNull] RenderView renderView)
  {
    this.RenderPassCollection = new RenderPassCollection();
    this.SpriteLayerCollection = new SpriteLayerCollection();
    this._graphicsManager = graphicsManager;
    this._renderView = renderView;
    this._renderContext = renderContext;

    this._renderContext.AttachSpriteLayerCollection(this.SpriteLayerCollection);
  }

  [NotNull]
  public RenderPassCollection RenderPassCollection { get; private set; }

  [NotNull]
  public SpriteLayerCollection SpriteLayerCollection { get; private set; }

  /// <summary>
  /// Draws each enabled pass: its targets are bound and its layout applied, then each viewport of the layout gets the
  /// device viewport and the view matrices, its scene gets the render command, and the sprite layers are drawn into it.
  /// </summary>
  public void Draw([NotNull] GameTime gameTime)
  {
    Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice = this._graphicsManager.GraphicsDevice;

    foreach (RenderPass renderPass in this.RenderPassCollection)
    {
      if (!renderPass.Enabled)
      {
        continue;
      }

      if (renderPass.IsFullScreen)
      {
        graphicsDevice.SetRenderTarget(null);
      }
      else
      {
        graphicsDevice.SetRenderTargets(renderPass.GetRenderTargetBindings());
      }

      renderPass.ApplyLayout();

      foreach (Viewport viewport in renderPass.ViewportLayout.Viewports)
      {
        graphicsDevice.Viewport = viewport.GetXnaViewport();

        this._renderView.SetViewport(viewport);
        this._renderView.SetCamera(viewport.Camera);
        this._renderView.UpdateMatrices();

        // A viewport without a scene still draws the layers.
        if (viewport.Scene != null)
        {
          RenderCommands.RenderCommand.Execute(viewport.Scene, gameTime);
        }

        this._renderContext.DrawSpriteLayers();
      }
    }
  }

  /// <summary>
  /// Puts the render state into the sprite layer with the given id; nothing happens when no layer has that id.
  /// </summary>
  internal void AddRenderer([NotNull] SpriteRenderState spriteRenderState, [NotNull] object layerId)
  {
    this.SpriteLayerCollection.GetById(layerId)?.AddItem(spriteRenderState);
  }

  /// <summary>
  /// Takes the render state out of the sprite layer with the given id.
  /// </summary>
  internal void RemoveRenderer([NotNull] SpriteRenderState spriteRenderState, [NotNull] object layerId)
  {
    this.SpriteLayerCollection.GetById(layerId)?.RemoveItem(spriteRenderState);
  }
}
