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
}
