using System.Collections.Generic;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Render
{
	/// <summary>Represents a collection of viewports.</summary>
	/// <seealso cref="CYVEREX.Framework.Render.ViewportLayout" />
	[PublicAPI]
	public sealed class CustomViewportLayout : ViewportLayout
	{
		#region Constructors and Destructor

		/// <summary>Initializes a new instance of the <see cref="CustomViewportLayout" /> class.</summary>
		/// <param name="viewports">The viewports.</param>
		public CustomViewportLayout([NotNull] IEnumerable<Viewport> viewports)
		{
			// The sequence is enumerated once, in order. Duplicates are added as they come, and a
			// null argument throws when the loop starts.
			foreach (var viewport in viewports)
				ViewportCollection.Add(viewport);
		}

		#endregion
	}
}
