using TalriTia.Net.Annotations;
using CYVEREX.Framework.Content;

namespace CYVEREX.Framework.Render.Content
{
    /// <summary>Represents a sprite font content item, loaded as a <see cref="Assets.SpriteFont"/>.</summary>
    [PublicAPI]
    public class SpriteFontContentItem : ContentItem<Assets.SpriteFont>
    {
        /// <summary>Initializes a new instance of the <see cref="SpriteFontContentItem"/> class.</summary>
        /// <param name="folder">The content folder.</param>
        /// <param name="name">The name of the content item.</param>
        /// <param name="cultureName">The culture name, or <c>null</c> for the neutral culture.</param>
        public SpriteFontContentItem([NotNull] string folder, [NotNull] string name, [CanBeNull] string cultureName)
            : base(folder, name, cultureName)
        {
        }
    }
}
