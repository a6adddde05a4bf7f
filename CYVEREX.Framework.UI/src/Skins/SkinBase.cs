/*
 * Base for skins that turn a control into a sprite renderer. Subclasses implement BuildSkin and
 * call BindSprite, which adds the renderer to the control's functionalities and ties its position,
 * layer, depth, rotation and visibility to the control's properties.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;

namespace CYVEREX.Framework.UI.Skins
{
    public abstract class SkinBase
    {
        public abstract SpriteRendererBase BuildSkin(Control control, IInstanceResolver instanceResolver);
        /// <summary>
        /// Added to the control's layer depth, so the sprite sits just off the control's own depth.
        /// </summary>
        private float layerDepthOffset = 0.001f;

        public float LayerDepthOffset
        {
            get { return layerDepthOffset; }
            [UsedImplicitly]
            set { layerDepthOffset = value; }
        }

        protected static void BindSprite(SpriteRendererBase sprite, GameObject control, float layerDepthOffset)
        {
            control.Functionalities.Add(sprite);
            {
                sprite.SetBinding(SpriteRenderer.PositionProperty, control, Control.ActualPositionProperty);
                sprite.SetBinding(SpriteRenderer.LayerIdProperty, control, Control.LayerIdProperty);
                // The offset is captured when the binding is made, so changing LayerDepthOffset
                // later does not move sprites that are already bound; with the default, a control
                // depth of 0.5 gives 0.501.
                sprite.SetBinding(SpriteRenderer.LayerDepthProperty, control, Control.LayerDepthProperty,
                    originalValue => originalValue + layerDepthOffset);
                sprite.SetBinding(SpriteRenderer.RotationProperty, control, Control.RotationProperty);
                sprite.SetBinding(SpriteRenderer.VisibilityProperty, control, Control.ActualVisibilityProperty);
            }
        }

        protected void BindSprite(SpriteRendererBase sprite, GameObject control)
        {
            BindSprite(sprite, control, LayerDepthOffset);
        }
    }
}
