/*
 * Supplies the asset factory base with new Texture assets for Texture2D content, each built on the
 * content manager passed to the constructor.
 */
using TalriTia.Net.Annotations;

using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Content;

internal sealed class TextureFactory : AssetFactory<Texture, Microsoft.Xna.Framework.Graphics.Texture2D>
{
	private readonly IContentManager contentManager;

	public TextureFactory([NotNull] IContentManager contentManager) : base(contentManager)
	{
		this.contentManager = contentManager;
	}

	protected override Texture CreateNewInstance()
	{
		return new Texture(this.contentManager);
	}
}
