using TalriTia.Net.Annotations;
using CYVEREX.Framework.Content;

namespace CYVEREX.Framework.Render.Content
{
    /// <summary>Represents a texture content item, loaded as a <see cref="Assets.Texture"/>.</summary>
    [PublicAPI]
    public class TextureContentItem : ContentItem<Assets.Texture>
    {
        /// <summary>Initializes a new instance of the <see cref="TextureContentItem"/> class.</summary>
        /// <param name="folder">The content folder.</param>
        /// <param name="name">The name of the content item.</param>
        /// <param name="cultureName">The culture name, or <c>null</c> for the neutral culture.</param>
        public TextureContentItem([NotNull] string folder, [NotNull] string name, [CanBeNull] string cultureName)
            : base(folder, name, cultureName)
        {
        }
    }
}
