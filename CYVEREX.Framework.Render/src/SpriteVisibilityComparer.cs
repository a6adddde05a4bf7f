/*
 * Sorts visible states ahead of hidden ones and nulls after every non-null state; two visible or
 * two hidden states compare equal.
 */
using System.Collections.Generic;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.Render.Sprites;

internal sealed class SpriteVisibilityComparer : IComparer<SpriteRenderState>
{
	public int Compare([CanBeNull] SpriteRenderState x, [CanBeNull] SpriteRenderState y)
	{
		if (null == x)
		{
			return null == y ? 0 : 1;
		}

		if (null == y)
		{
			return -1;
		}

		if (x.IsVisible && !y.IsVisible)
		{
			return -1;
		}

		if (!x.IsVisible && y.IsVisible)
		{
			return 1;
		}

		return 0;
	}
}
