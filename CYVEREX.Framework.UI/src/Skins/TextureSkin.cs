/*
 * Skin that shows a control as a single texture. BuildSkin loads the texture item, resolves a
 * SpriteRenderer for it, records it as the control's skin sprite, binds it and starts its
 * animation. It then sizes the control to the renderer's frame size times its scale. It returns
 * null and changes nothing when no texture item is set.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;

namespace CYVEREX.Framework.UI.Skins
{
    public class TextureSkin : SkinBase
    {
        [CanBeNull]
        private TextureContentItem contentItem;

        [CanBeNull]
        public TextureContentItem ContentItem
        {
            get { return contentItem; }
            [UsedImplicitly]
            set { contentItem = value; }
        }

        public override SpriteRendererBase BuildSkin(Control control, IInstanceResolver instanceResolver)
        {
            if (ContentItem == null)
            {
                return null;
            }
            IContentService contentService = instanceResolver.Resolve<IContentService>();
            Texture texture = contentService.Load<Texture>(ContentItem);
            SpriteRenderer spriteRenderer = instanceResolver.Resolve<SpriteRenderer, Texture>(texture);
            control.SkinSprite = spriteRenderer;
            BindSprite(spriteRenderer, control);
            spriteRenderer.PlayStateAnimation();
            SpriteState currentState = spriteRenderer.CurrentState;
            // Here the texture sets the control's size: a 100x40 frame at scale (1, 1) makes the
            // control 100x40.
            control.Size = new Microsoft.Xna.Framework.Vector2(currentState.FrameWidth*currentState.Scale.X,
                currentState.FrameHeight*currentState.Scale.Y);
            return spriteRenderer;
        }
    }
}
