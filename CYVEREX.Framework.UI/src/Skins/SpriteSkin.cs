/*
 * Skin that shows a control as an animated sprite. BuildSkin loads the sprite item, resolves a
 * SpriteRenderer for it and optionally switches to StateName. It then binds the renderer to the
 * control and starts the state animation. The renderer's scale is bound to the control's actual
 * size divided by the state's frame size, so the sprite stretches to fill the control.
 */
using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.Core.Extensions;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;

namespace CYVEREX.Framework.UI.Skins
{
    public class SpriteSkin : SkinBase
    {
        [CanBeNull]
        private SpriteContentItem contentItem;

        [CanBeNull]
        private string stateName;

        public SpriteSkin()
        {
        }

        public SpriteSkin([CanBeNull] SpriteContentItem contentItem)
        {
            this.contentItem = contentItem;
        }

        /// <summary>
        /// The state name selects the sprite state the renderer starts in.
        /// </summary>
        public SpriteSkin([CanBeNull] SpriteContentItem contentItem, [CanBeNull] string stateName)
        {
            this.contentItem = contentItem;
            this.stateName = stateName;
        }

        [CanBeNull]
        public SpriteContentItem ContentItem
        {
            get { return contentItem; }
            [UsedImplicitly]
            set { contentItem = value; }
        }

        [CanBeNull]
        public string StateName
        {
            get { return stateName; }
            [UsedImplicitly]
            set { stateName = value; }
        }

        public override SpriteRendererBase BuildSkin(Control control, IInstanceResolver instanceResolver)
        {
            if (ContentItem == null)
            {
                return null;
            }
            IContentService contentService = instanceResolver.Resolve<IContentService>();
            Sprite sprite = contentService.Load<Sprite>(ContentItem);
            var spriteRenderer = instanceResolver.Resolve<SpriteRenderer, Sprite>(sprite);


            // The state must be chosen before CurrentState is read below, so that the natural size
            // matches the state being shown; a null or empty name keeps the renderer's default
            // state.
            if (!String.IsNullOrEmpty(StateName))
            {
                spriteRenderer.CurrentStateName = StateName;
            }
            SpriteState currentState = spriteRenderer.CurrentState;
            // Natural size at the state's own scale: a 32x16 frame at scale (2, 2) gives (64, 32).
            Vector2 normalSize = new Vector2(currentState.FrameWidth*currentState.Scale.X,
                currentState.FrameHeight*currentState.Scale.Y);
            control.SkinSprite = spriteRenderer;
            BindSprite(spriteRenderer, control);
            // normalSize is fixed at this point; with it at (64, 32), an actual size of (128, 32)
            // yields scale (2, 1).
            spriteRenderer.SetBinding(SpriteRenderer.ScaleProperty, control, Control.ActualSizeProperty,
                currentValue => currentValue.SafeDivide(normalSize));
            spriteRenderer.PlayStateAnimation();
            return spriteRenderer;
        }
    }
}
