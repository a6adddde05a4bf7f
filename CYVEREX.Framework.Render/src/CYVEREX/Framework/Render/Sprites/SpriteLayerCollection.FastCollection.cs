using TalriTia.Net.Collections;

namespace CYVEREX.Framework.Render.Sprites
{
	/// <summary>
	/// 2D精灵图层
	/// </summary>
	public sealed class SpriteLayerCollection : FastCollection<SpriteLayer>
	{
	}
}
