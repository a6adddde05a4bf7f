using System;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Render.Sprites;
using Xunit;

namespace Tests.Render
{
    public class AnimationTests
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromMilliseconds(100);

        [Fact]
        public void FrameAnimationAdvancesTheDrawnFrameAsTimePassesAndStopsOnTheLast()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Strip", 8, 8, Color.Red, Color.Lime, Color.Blue);
                SpriteData data = SpriteDrawingTests.Sprite(8, 8, "Strip");
                SpriteFrameDataCollection frames = data.States[0].Frames;
                frames[0].SourceRectangle = new Rectangle(0, 0, 8, 8);
                frames.Add(new SpriteFrameData { SourceRectangle = new Rectangle(8, 0, 8, 8) });
                frames.Add(new SpriteFrameData { SourceRectangle = new Rectangle(16, 0, 8, 8) });
                data.States[0].Animations.Add(new SpriteFrameAnimationData { StartFrame = 0, EndFrame = 2, Duration = 0.3f });
                var renderer = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(data)) { LayerId = RenderFixture.LayerId, Position = new Vector2(50, 50) };
                fixture.Scene.Functionalities.Add(renderer);

                Assert.Equal(Color.Red, fixture.Draw()[53, 53]);
                Assert.Equal(Color.Lime, fixture.Draw(FrameTime)[53, 53]);
                Assert.Equal(Color.Blue, fixture.Draw(FrameTime)[53, 53]);
                Assert.Equal(Color.Blue, fixture.Draw(FrameTime)[53, 53]);
                Assert.Equal(AnimationState.Stopped, renderer.Animation.State);
            }
        }

        [Fact]
        public void OpacityAnimationFadesTheDrawnColourAndStopGivesBackTheStateOpacity()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Red", 4, 4, Color.Red);
                SpriteData data = SpriteDrawingTests.Sprite(4, 4, "Red");
                data.States[0].Animations.Add(new SpriteOpacityAnimationData { StartValue = 1, EndValue = 0, FramesCount = 2, Duration = 0.2f });
                var renderer = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(data))
                    {
                        LayerId = RenderFixture.LayerId,
                        Position = new Vector2(50, 50),
                        Opacity = 0.5f
                    };
                fixture.Scene.Functionalities.Add(renderer);

                Assert.InRange(fixture.Draw()[51, 51].R, 120, 135);
                Assert.Equal(RenderFixture.Background, fixture.Draw(FrameTime)[51, 51]);

                renderer.StopStateAnimation();

                Assert.InRange(fixture.Draw(FrameTime)[51, 51].R, 120, 135);
            }
        }
    }
}
