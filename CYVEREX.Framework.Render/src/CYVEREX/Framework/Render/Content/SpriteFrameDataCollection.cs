using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Render.Content
{
	/// <summary>Represents the frames of one sprite state, in frame index order.</summary>
	[PublicAPI]
	public class SpriteFrameDataCollection : Collection<SpriteFrameData>
	{
	}
}
