/*
 * Presents loaded font content as an asset: every public metric reads through to Content on each
 * access. Internal methods expose the per-character map, the sprite content and the sprite file
 * name the font draws from, along with the render service given to the constructor.
 */
using System.Collections.Generic;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.Content;
using CYVEREX.Framework.Render.Content;

namespace CYVEREX.Framework.Render.Assets
{
	public class SpriteFont : Asset<global::CYVEREX.Framework.Render.Content.SpriteFontContent>
	{
		private readonly global::RenderService renderService;

		internal SpriteFont([NotNull] IContentManager contentManager, [NotNull] global::RenderService renderService) : base(contentManager)
		{
			this.renderService = renderService;
		}

		public float CharacterSpacing
		{
			get { return this.Content.CharacterSpacing; }
		}

		public char? DefaultCharacter
		{
			get { return this.Content.DefaultCharacter; }
		}

		public float LineHeight
		{
			get { return this.Content.LineHeight; }
		}

		public int LineSpacing
		{
			get { return this.Content.LineSpacing; }
		}

		public int SpaceCharacterSize
		{
			get { return this.Content.SpaceCharacterSize; }
		}

		public int TabCharacterSize
		{
			get { return this.Content.TabCharacterSize; }
		}

		/// <summary>
		/// Returns the map from the content's GetCharWidths, keyed by character, with no processing
		/// here.
		/// </summary>
		internal Dictionary<char, int> GetGlyphIndices()
		{
			return this.Content.GetCharWidths();
		}

		internal global::CYVEREX.Framework.Render.Content.SpriteContent GetSpriteContent()
		{
			return this.Content.GetSpriteContent();
		}

		internal string GetSpriteFileName()
		{
			return this.Content.SpriteFileName;
		}

		internal global::RenderService GetSource()
		{
			return this.renderService;
		}
	}
}
