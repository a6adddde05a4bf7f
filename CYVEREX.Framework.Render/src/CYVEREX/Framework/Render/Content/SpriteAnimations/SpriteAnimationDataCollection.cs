using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
    /// <summary>Represents the animations of one sprite state, in the order they are played together.</summary>
    [PublicAPI]
    public class SpriteAnimationDataCollection : Collection<SpriteAnimationData>
    {
    }
}
