/*
 * Builds a slider's visuals as a tree of canvases. The control is sized to Size, and a
 * horizontally centred board holds a background sprite in the Background state. A left-aligned,
 * vertically centred board holds the button sprite, sized to ButtonSize. For a Slider control, the
 * button's margin follows the slider's Shift and the slider's ButtonSize follows the button's
 * actual size; the button's renderer is returned.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI.Controls;
using CYVEREX.Framework.UI.Templates;

namespace CYVEREX.Framework.UI.Skins
{
    public class SliderSkin : SkinBase
    {
        private SpriteContentItem spriteContentItem;
        private Vector2 size;
        private Vector2 buttonSize;

        public SpriteContentItem SpriteContentItem
        {
            get { return spriteContentItem; }
            [UsedImplicitly]
            set { spriteContentItem = value; }
        }

        public Vector2 Size
        {
            get { return size; }
            [UsedImplicitly]
            set { size = value; }
        }

        public Vector2 ButtonSize
        {
            get { return buttonSize; }
            set { buttonSize = value; }
        }

        public override SpriteRendererBase BuildSkin(Control control, IInstanceResolver instanceResolver)
        {
            // Without a sprite item nothing is built and the control is left unchanged.
            if (SpriteContentItem == null)
            {
                return null;
            }
            control.Size = Size;
            var standardBoard = new CanvasTemplate().Build(instanceResolver);
            control.Children.Add(standardBoard);
            standardBoard.Size = Size;
            standardBoard.HorizontalAlignment = Alignment.Center;
            var backgroundBoard = new CanvasTemplate
                                      {
                                          Skin =
                                              new SpriteSkin(SpriteContentItem, "Background")
                                      }.Build(instanceResolver);
            standardBoard.Children.Add(backgroundBoard);
            var progressBoard = new CanvasTemplate().Build(instanceResolver);
            progressBoard.Size = Size;
            progressBoard.VerticalAlignment = Alignment.Center;
            progressBoard.HorizontalAlignment = Alignment.Near;
            standardBoard.Children.Add(progressBoard);
            var progressSprite =
                new CanvasTemplate
                {
                    Skin = new SpriteSkin(SpriteContentItem)
                }.Build(instanceResolver);

            progressSprite.Size = ButtonSize;
            progressBoard.Children.Add(progressSprite);
            // Any other control still gets the full tree, only without the shift and size
            // bindings.
            var slider = control as Slider;
            if (slider == null)
                return progressSprite.SkinSprite;

            // Seeds the slider with the configured button size; the binding below then keeps it in
            // step with the button sprite's actual size.
            slider.ButtonSize = ButtonSize;
            // Shift is bound to Margin, so changing the slider's shift moves the button inside the
            // left-aligned board.
            progressSprite.SetBinding(Control.MarginProperty, slider, Slider.ShiftProperty);
            slider.SetBinding(Slider.ButtonSizeProperty, progressSprite, Control.ActualSizeProperty);
            return progressSprite.SkinSprite;
        }
    }
}
