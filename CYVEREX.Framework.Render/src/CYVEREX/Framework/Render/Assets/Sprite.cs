/*
 * Presents sprite content as an asset: DefaultStateName and States read straight from the loaded
 * Content on each access. The render service passed to the internal constructor is kept only so
 * GetSource can hand it back.
 */
using System.Collections.ObjectModel;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.Content;
using CYVEREX.Framework.Render.Content;

namespace CYVEREX.Framework.Render.Assets
{
	public sealed class Sprite : Asset<global::CYVEREX.Framework.Render.Content.SpriteContent>
	{
		private readonly global::RenderService renderService;

		internal Sprite([NotNull] IContentManager contentManager, [NotNull] global::RenderService renderService) : base(contentManager)
		{
			this.renderService = renderService;
		}

		[UsedImplicitly]
		[NotNull]
		public string DefaultStateName
		{
			get { return this.Content.DefaultStateName; }
		}

		[NotNull]
		public ReadOnlyCollection<global::CYVEREX.Framework.Render.Content.SpriteState> States
		{
			get { return this.Content.States; }
		}

		internal global::RenderService GetSource()
		{
			return this.renderService;
		}
	}
}
