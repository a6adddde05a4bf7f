/*
 * Skin that renders a control's text with a sprite font. When a font content item is set,
 * BuildSkin loads the font through the resolved content service, resolves a TextRenderer with that
 * font and attaches it to the control through BindSprite. With no item it builds nothing and
 * returns null.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;

namespace CYVEREX.Framework.UI.Skins
{
    public class FontSkin : SkinBase
    {
        [CanBeNull]
        private SpriteFontContentItem contentItem;

        public FontSkin()
        {
        }

        public FontSkin([CanBeNull] SpriteFontContentItem contentItem)
        {
            this.contentItem = contentItem;
        }

        [CanBeNull]
        public SpriteFontContentItem ContentItem
        {
            get { return contentItem; }
            [UsedImplicitly]
            set { contentItem = value; }
        }

        public override SpriteRendererBase BuildSkin(Control control, IInstanceResolver instanceResolver)
        {
            // A skin with no font produces no renderer; the parameterless constructor leaves the
            // item null until ContentItem is set.
            if (ContentItem == null)
            {
                return null;
            }
            IContentService contentService = instanceResolver.Resolve<IContentService>();
            SpriteFont spriteFont = contentService.Load<SpriteFont>(ContentItem);
            var sprite = instanceResolver.Resolve<TextRenderer, SpriteFont>(spriteFont);
            BindSprite(sprite, control);
            return sprite;
        }
    }
}
