using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.UI;
using CYVEREX.Framework.UI.Controls;
using CYVEREX.Framework.UI.Managers;
using CYVEREX.Framework.UI.Skins;
using CYVEREX.Framework.UI.Templates;
using Tests.Render;
using Xunit;

namespace Tests.UI
{
    /// <summary>
    /// Controls built from the templates and skins, in a root form of a scene, driven by the mouse through the input
    /// component and drawn through the render service (see <see cref="UiHost"/>).
    /// </summary>
    public sealed class ControlTests : System.IDisposable
    {
        private readonly UiHost host = new UiHost();

        public void Dispose()
        {
            this.host.Dispose();
        }

        [Fact]
        public void TextButtonClicksOnPressAndReleaseOverItShowsItsStatesAndPlaysItsClickSound()
        {
            Button button = new TextButtonTemplate
                {
                    Text = "AB",
                    Font = new FontSkin(UiHost.Font),
                    Skin = new SpriteSkin(UiHost.ButtonSprite),
                    ClickSound = UiHost.ClickSound
                }.Build(this.host.Container);
            int clicks = 0;
            button.Click += (sender, e) => clicks++;
            this.host.Add(button, 100, 200, 80, 40);
            Sound sound = button.Functionalities.OfType<SoundEmitter>().Single().SoundEffects.Single();

            // Sized to its text, it is at least as big as its label and padding.
            Assert.Equal(button.Children.OfType<Label>().Single().Size + new Vector2(40, 20), button.MinSize);

            Assert.Equal(StateColour(CommonVisualState.Normal), this.host.Frame()[120, 204]);

            this.host.MoveTo(170, 235);
            this.host.Frame();
            this.host.Press();
            Pixels down = this.host.Frame();

            Assert.Equal(CommonVisualState.Down, button.State);
            Assert.Equal(CommonVisualStates.Down, button.SkinSprite.CurrentStateName);
            Assert.Equal(StateColour(CommonVisualState.Down), down[120, 204]);
            Assert.Equal(SoundState.Playing, sound.State);
            Assert.Equal(0, clicks);

            this.host.Release();
            Pixels released = this.host.Frame();

            Assert.Equal(1, clicks);
            Assert.Equal(SoundState.Playing, sound.State);
            Assert.Equal(CommonVisualStates.Normal, button.SkinSprite.CurrentStateName);
            Assert.Equal(StateColour(CommonVisualState.Normal), released[120, 204]);

            // Just outside its right and bottom edges nothing happens.
            this.host.Click(180, 220);
            this.host.Click(120, 240);
            Assert.Equal(1, clicks);
            Assert.Equal(CommonVisualState.Normal, button.State);

            button.State = CommonVisualState.Hover;
            Assert.Equal(StateColour(CommonVisualState.Hover), this.host.Frame()[120, 204]);

            // A disabled button shows so and ignores the mouse.
            button.Enabled = false;
            Assert.Equal(StateColour(CommonVisualState.Disabled), this.host.Frame()[120, 204]);
            this.host.Click(120, 220);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void ToggleWithoutClickSoundFlipsOnEachClickAndShowsItsState()
        {
            Toggle toggle = new ToggleTemplate { Skin = new SpriteSkin(UiHost.ButtonSprite) }.Build(this.host.Container);
            this.host.Add(toggle, 200, 100, 20, 20);

            this.host.Click(210, 110);

            Assert.True(toggle.Toggled);
            Assert.Equal("#toggled#", toggle.SkinSprite.CurrentStateName);

            this.host.Click(210, 110);

            Assert.False(toggle.Toggled);
            Assert.Equal("#untoggled#", toggle.SkinSprite.CurrentStateName);
        }

        [Fact]
        public void SliderValueKeepsTheGrabPointOnTheHandleFollowsTheDragAndJumpsToAPressOffTheHandle()
        {
            // A 200 px track with a 20 px handle: 180 px for values 0 to 10, so value 5 puts the handle at 190 to 210.
            Slider slider = new SliderTemplate().Build(this.host.Container);
            slider.MaximumValue = 10;
            slider.ButtonSize = new Vector2(20, 20);
            slider.Value = 5;
            this.host.Add(slider, 100, 300, 200, 20);

            this.host.MoveTo(195, 310);
            this.host.Frame();
            this.host.Press();
            this.host.Frame();

            Assert.Equal(5f, slider.Value, 3);

            this.host.MoveTo(245, 310);
            this.host.Frame();

            Assert.Equal(140f / 18, slider.Value, 3);

            this.host.MoveTo(146, 310);
            this.host.Frame();
            this.host.Release();
            this.host.Frame();

            Assert.Equal(41f / 18, slider.Value, 3);

            // Off the handle the value jumps so that the handle centres on the cursor.
            this.host.Click(280, 310);

            Assert.Equal(170f / 18, slider.Value, 3);
        }

        [Fact]
        public void LabelMeasuresAndDrawsItsTextAndASkinDoesNotChangeTheSharedFont()
        {
            var font = new FontSkin(UiHost.Font);
            Label label = new LabelTemplate { Font = font }.Build(this.host.Container);
            label.Text.Append("AB");
            this.host.Add(label, 50, 600);

            Pixels drawn = this.host.Frame();

            // 'A' (8) + spacing (1) + 'B' (6) by one line of 10.
            Assert.Equal(new Vector2(15, 10), label.TextSize);
            Assert.Equal(new Vector2(15, 10), label.ActualSize);
            Assert.Equal(new Rectangle(50, 600, 15, 10), drawn.Drawn(RenderFixture.Background));
            Assert.Equal(80, drawn.Count(new Rectangle(50, 600, 8, 10), Color.Red));
            Assert.Equal(60, drawn.Count(new Rectangle(59, 600, 6, 10), Color.Lime));

            var skinned = new LabelTemplate { Font = font, Skin = new SpriteSkin(UiHost.ButtonSprite) };
            skinned.Build(this.host.Container);
            Label second = skinned.Build(this.host.Container);

            Assert.Equal(0.001f, font.LayerDepthOffset);
            Assert.Equal(0.002f, second.Functionalities.OfType<TextRenderer>().Single().LayerDepth, 5);
        }

        [Fact]
        public void StackPanelsPlaceTheirChildrenOneAfterAnotherWithTheirGap()
        {
            var row = new HorizontalStackPanel { Gap = 5 };
            Control[] rowItems = { Box(30, 20), Box(20, 10) };
            row.AddChildren(rowItems);
            var column = new VerticalStackPanel { Gap = 5 };
            Control[] columnItems = { Box(30, 30), Box(40, 40) };
            column.AddChildren(columnItems);

            this.host.Add(row, 10, 700);
            this.host.Add(column, 300, 100);

            Assert.Equal(new[] { new Vector2(10, 700), new Vector2(45, 700) }, rowItems.Select(c => c.ActualPosition));
            Assert.Equal(new Vector2(55, 20), row.ActualSize);
            Assert.Equal(new[] { new Vector2(300, 100), new Vector2(300, 135) }, columnItems.Select(c => c.ActualPosition));
            Assert.Equal(new Vector2(40, 75), column.ActualSize);
        }

        [Fact]
        public void ScrollMovesItsContentByAMouseDragWithinTheContentSize()
        {
            var scroll = new Scroll { ContentSize = new Vector2(200, 600) };
            Control content = Box(200, 600);
            scroll.AddChildren(content);
            this.host.Add(scroll, 100, 100, 200, 200);

            this.Drag(new Point(150, 250), new Point(150, 200));

            Assert.Equal(-50, scroll.Padding.Top);
            Assert.Equal(new Vector2(100, 50), content.ActualPosition);

            // Scrolled no further than the end of the content: 200 - 600.
            this.Drag(new Point(150, 700), new Point(150, 100));

            Assert.Equal(-400, scroll.Padding.Top);
            Assert.Equal(new Vector2(100, -300), content.ActualPosition);
        }

        [Fact]
        public void ModalDialogTakesTheFormsInputUntilItIsClosed()
        {
            int formClicks = 0, dialogClicks = 0, closed = 0;
            Button formButton = this.host.Add(new Button(), 10, 10, 50, 30);
            formButton.Click += (sender, e) => formClicks++;
            var dialog = new Dialog { Visibility = false };
            var dialogButton = new Button { Position = new Vector2(100, 100), Size = new Vector2(50, 30) };
            dialogButton.Click += (sender, e) => dialogClicks++;
            dialog.AddChildren(dialogButton);
            this.host.Add(dialog, 0, 0);

            dialog.ShowModal(null, () => closed++);
            this.host.Frame();
            this.host.Click(20, 20);
            this.host.Click(110, 110);

            Assert.Equal(0, formClicks);
            Assert.Equal(1, dialogClicks);

            dialog.Close();
            this.host.Frame();
            this.host.Click(20, 20);
            this.host.Click(110, 110);

            Assert.Equal(1, closed);
            Assert.Equal(1, formClicks);
            Assert.Equal(1, dialogClicks);

            // A dialog already shown when its form joins the game takes the input from the start.
            this.host.Render.Scene.Children.Remove(this.host.Form);
            dialog.ShowModal(null, null);
            this.host.Render.Scene.Children.Add(this.host.Form);
            this.host.Frame();
            this.host.Click(20, 20);
            this.host.Click(110, 110);

            Assert.Equal(1, formClicks);
            Assert.Equal(2, dialogClicks);

            // So do two of them: the form itself gets none of it.
            Dialog secondDialog = this.host.Add(new Dialog { Visibility = false }, 0, 0);
            this.host.Render.Scene.Children.Remove(this.host.Form);
            secondDialog.ShowModal(null, null);
            this.host.Render.Scene.Children.Add(this.host.Form);
            this.host.Frame();
            this.host.Click(20, 20);
            secondDialog.Close();

            // A result action may show the dialog again with its own result action; closing a closed dialog does nothing.
            dialog.Close();
            dialog.ShowModal(null, () => dialog.ShowModal(null, () => closed++));
            dialog.Close();
            dialog.Close();
            dialog.Close();
            this.host.Frame();
            this.host.Click(20, 20);

            Assert.Equal(2, closed);
            Assert.Equal(2, formClicks);
        }

        [Fact]
        public void ProgressBarShowsItsGaugeCutToTheProgress()
        {
            ProgressBar bar = new ProgressBarTemplate { Skin = new SpriteSkin(UiHost.BarSprite) }.Build(this.host.Container);
            bar.MaximumProgressValue = 10;
            bar.Progress = 4;
            this.host.Add(bar, 100, 400, 40, 10);
            SpriteRenderer gauge = bar.Functionalities.OfType<SpriteRenderer>().Single(r => r.CurrentStateName == "#progress_bar#");

            Assert.Equal(new Rectangle(100, 400, 16, 10), gauge.ClipRegion);
            Assert.Equal(160, this.host.Frame().Count(new Rectangle(100, 400, 40, 10), Color.Lime));

            bar.Progress = 10;

            Assert.Null(gauge.ClipRegion);
            Assert.Equal(400, this.host.Frame().Count(new Rectangle(100, 400, 40, 10), Color.Lime));
        }

        private static Color StateColour(CommonVisualState state)
        {
            return UiHost.StateColours[(int)state];
        }

        private static Control Box(float width, float height)
        {
            return new Control { Size = new Vector2(width, height) };
        }

        private void Drag(Point from, Point to)
        {
            this.host.MoveTo(from.X, from.Y);
            this.host.Frame();
            this.host.Press();
            this.host.Frame();
            this.host.MoveTo(to.X, to.Y);
            this.host.Frame(2);
            this.host.Release();
            this.host.Frame(2);
        }
    }
}
