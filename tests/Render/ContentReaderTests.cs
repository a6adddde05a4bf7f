using System;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Render.Sprites;
using Xunit;

namespace Tests.Render
{
    public class ContentReaderTests
    {
        [Fact]
        public void SpriteAndFontLoadedFromXnbDrawLikeTheOnesBuiltInCode()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Strip", 8, 8, Color.Red, Color.Lime);
                fixture.WriteSprite("StripSprite", Strip(), new Rectangle(0, 0, 16, 8));
                TextRendererTests.WriteGlyphTexture(fixture);
                fixture.WriteSprite("Glyphs", TextRendererTests.Glyphs(), new Rectangle(0, 0, 16, 10));
                fixture.WriteFont("Font", TextRendererTests.Font());

                SpriteRenderer loaded = Add(fixture, new SpriteRenderer(fixture.ContentService.Load<Sprite>("StripSprite")), 10);
                SpriteRenderer built = Add(fixture, new SpriteRenderer(fixture.SpriteFactory.CreateSprite(Strip())), 40);
                TextRenderer loadedText = Add(fixture, new TextRenderer(fixture.ContentService.Load<SpriteFont>("Font")), 70);
                TextRenderer builtText = Add(fixture, new TextRenderer(fixture.CreateFont(TextRendererTests.Font(), fixture.SpriteFactory.CreateSprite(TextRendererTests.Glyphs()))), 100);
                loadedText.Text.Append("BA?");
                builtText.Text.Append("BA?");

                Pixels first = fixture.Draw();
                Pixels second = fixture.Draw(TimeSpan.FromMilliseconds(100));

                Assert.Equal(Color.Red, first[12, 12]);
                Assert.Equal(Color.Lime, second[12, 12]);
                Assert.Equal(builtText.Size, loadedText.Size);
                foreach (Pixels drawn in new[] { first, second })
                {
                    for (int y = 10; y < 30; y++)
                    {
                        for (int x = 10; x < 40; x++)
                        {
                            Assert.Equal(drawn[x + 30, y], drawn[x, y]);
                            Assert.Equal(drawn[x + 90, y], drawn[x + 60, y]);
                        }
                    }
                }
            }
        }

        /// <summary>Two 8 x 8 frames, red then green, with a frame animation from the first to the second.</summary>
        private static SpriteData Strip()
        {
            SpriteData data = SpriteDrawingTests.Sprite(8, 8, "Strip");
            data.States[0].Frames.Add(new SpriteFrameData { SourceRectangle = new Rectangle(8, 0, 8, 8) });
            data.States[0].Animations.Add(new SpriteFrameAnimationData { StartFrame = 0, EndFrame = 1, Duration = 0.2f, IsLooped = true });
            return data;
        }

        private static T Add<T>(RenderFixture fixture, T renderer, int x) where T : SpriteRendererBase
        {
            renderer.LayerId = RenderFixture.LayerId;
            renderer.Position = new Vector2(x, 10);
            fixture.Scene.Functionalities.Add(renderer);
            return renderer;
        }
    }
}
