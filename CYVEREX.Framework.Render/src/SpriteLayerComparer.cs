/*
 * Orders sprite render states by LayerDepth, with higher depths first by default, and equal depths
 * compare as 0. SetReverse(true) swaps the two results so lower depths sort first.
 */
using System.Collections.Generic;

using TalriTia.Net.Annotations;

using CYVEREX.Framework.Render.Sprites;

internal sealed class SpriteLayerComparer : IComparer<SpriteRenderState>
{
	private int lowerDepthResult = 1;
	private int higherDepthResult = -1;

	public SpriteLayerComparer()
	{
	}

	public void SetReverse(bool value)
	{
		if (value)
		{
			higherDepthResult = 1;
			lowerDepthResult = -1;
		}
		else
		{
			higherDepthResult = -1;
			lowerDepthResult = 1;
		}
	}

	public int Compare([NotNull] SpriteRenderState x, [NotNull] SpriteRenderState y)
	{
		if (x.LayerDepth == y.LayerDepth)
		{
			return 0;
		}

		if (x.LayerDepth > y.LayerDepth)
		{
			return higherDepthResult;
		}

		return lowerDepthResult;
	}
}
