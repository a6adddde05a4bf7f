/*
 * Produces SpriteFont assets through the shared AssetFactory base, which fills the instance
 * returned here.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;

internal sealed class SpriteFontFactory : AssetFactory<SpriteFont, SpriteFontContent>
{
  private readonly IContentManager _contentManager;
  private readonly RenderService _renderService;

  public SpriteFontFactory([NotNull] IContentManager contentManager, [NotNull] RenderService renderService)
    : base(contentManager)
  {
    this._contentManager = contentManager;
    this._renderService = renderService;
  }

  /// <summary>
  /// Each new font is bound to the factory's content manager and render service.
  /// </summary>
  protected override SpriteFont CreateNewInstance()
  {
    return new SpriteFont(this._contentManager, this._renderService);
  }
}
