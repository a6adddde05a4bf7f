using Microsoft.Xna.Framework;
using CYVEREX.Framework;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using Xunit;

namespace Tests.Render
{
    public class TextRendererTests
    {
        /// <summary>Glyph 'A' is 8 x 10 red, glyph 'B' is 6 x 10 green, both on texture "GlyphTexture".</summary>
        internal static SpriteData Glyphs()
        {
            var data = new SpriteData { DefaultStateName = "A" };
            data.States.Add(Glyph("A", new Rectangle(0, 0, 8, 10)));
            data.States.Add(Glyph("B", new Rectangle(8, 0, 6, 10)));
            return data;
        }

        /// <summary>Spacing 1 between glyphs, 2 between lines, 4 for a space; 'A' stands in for unknown characters.</summary>
        internal static SpriteFontData Font()
        {
            return new SpriteFontData
                {
                    CharacterSpacing = 1,
                    LineSpacing = 2,
                    SpaceCharacterSize = 4,
                    TabCharacterSize = 2,
                    SpriteFileName = "Glyphs",
                    DefaultCharacter = 'A'
                };
        }

        internal static void WriteGlyphTexture(RenderFixture fixture)
        {
            fixture.WriteTexture("GlyphTexture", 8, 10, Color.Red, Color.Lime);
        }

        [Fact]
        public void WrappedCentredTextTakesTheSizeItsFontGivesAndDrawsItsGlyphsThere()
        {
            using (var fixture = new RenderFixture())
            {
                WriteGlyphTexture(fixture);
                SpriteFont font = fixture.CreateFont(Font(), fixture.SpriteFactory.CreateSprite(Glyphs()));
                var text = new TextRenderer(font)
                    {
                        LayerId = RenderFixture.LayerId,
                        Position = new Vector2(100, 100),
                        IsWordWrap = true,
                        MaxSize = new Vector2(21, float.NaN),
                        HorizontalAlignment = Alignment.Center
                    };
                text.Text.Append("AB AB");

                fixture.Scene.Functionalities.Add(text);
                Pixels drawn = fixture.Draw();

                // Each line is A (8), spacing (1), B (6): 15 wide, centred in 21; two lines of 10 with 2 between.
                Assert.Equal(new Vector2(15, 22), text.Size);
                Assert.Equal(new Rectangle(103, 100, 15, 22), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(80, drawn.Count(new Rectangle(103, 100, 8, 10), Color.Red));
                Assert.Equal(60, drawn.Count(new Rectangle(112, 100, 6, 10), Color.Lime));
                Assert.Equal(80, drawn.Count(new Rectangle(103, 112, 8, 10), Color.Red));
                Assert.Equal(60, drawn.Count(new Rectangle(112, 112, 6, 10), Color.Lime));

                // Unwrapped, the text is measured again at a new scale.
                text.IsWordWrap = false;
                Vector2 unscaled = text.DesiredSize;
                text.Scale = new Vector2(2, 2);
                Assert.Equal(unscaled * 2, text.DesiredSize);
            }
        }

        private static SpriteStateData Glyph(string name, Rectangle source)
        {
            return new SpriteStateData
                {
                    Name = name,
                    ImageFileName = "GlyphTexture",
                    FrameWidth = 8,
                    FrameHeight = 10,
                    Frames = { new SpriteFrameData { SourceRectangle = source } }
                };
        }
    }
}
