using System.Collections.Generic;
using System.Linq;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Render
{
	/// <summary>Represents a full-screen viewport.</summary>
	[PublicAPI]
	public sealed class FullScreenViewport : Viewport
	{
		#region Protected And Internal Methods

		/// <summary>Updates the viewport size based upon its parent render target.</summary>
		/// <param name="renderTargets">The render targets.</param>
		protected internal override void Update([NotNull] IEnumerable<RenderTarget> renderTargets)
		{
			X = 0;
			Y = 0;
			// Only the first render target sizes the viewport; any others are ignored. An empty
			// sequence makes First() throw InvalidOperationException.
			RenderTarget renderTarget = renderTargets.First();
			Width = renderTarget.Width;
			Height = renderTarget.Height;
		}

		#endregion
	}
}
