using System;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using Xunit;

namespace Tests.Render
{
    public class SpriteDrawingTests
    {
        /// <summary>A sprite of one state per texture, each state one frame over the whole texture.</summary>
        internal static SpriteData Sprite(int width, int height, params string[] textures)
        {
            var data = new SpriteData { DefaultStateName = textures[0] };
            foreach (string texture in textures)
            {
                data.States.Add(new SpriteStateData
                    {
                        Name = texture,
                        ImageFileName = texture,
                        FrameWidth = width,
                        FrameHeight = height,
                        Frames = { new SpriteFrameData { SourceRectangle = new Rectangle(0, 0, width, height) } }
                    });
            }

            return data;
        }

        [Fact]
        public void SpriteFromSpriteDataDrawsItsColourAtItsPositionOnlyUntilRemovedFromTheScene()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Red", 4, 4, Color.Red);
                Sprite sprite = fixture.SpriteFactory.CreateSprite(Sprite(4, 4, "Red"));
                var renderer = new SpriteRenderer(sprite) { LayerId = RenderFixture.LayerId, Position = new Vector2(100, 200) };

                fixture.Scene.Functionalities.Add(renderer);
                Pixels drawn = fixture.Draw();

                Assert.Equal(new Rectangle(100, 200, 4, 4), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(16, drawn.Count(new Rectangle(100, 200, 4, 4), Color.Red));

                fixture.Scene.Functionalities.Remove(renderer);

                Assert.Equal(Rectangle.Empty, fixture.Draw().Drawn(RenderFixture.Background));
            }
        }

        [Fact]
        public void SpriteBuiltOverATextureDrawsTheWholeTextureScaledAboutItsPosition()
        {
            using (var fixture = new RenderFixture())
            {
                Texture texture = fixture.TextureFactory.Create(fixture.CreateTexture(4, 4, Color.Red, Color.Lime), null);
                Sprite sprite = fixture.SpriteFactory.CreateSpriteFromTexture(texture);
                fixture.Scene.Functionalities.Add(new SpriteRenderer(sprite) { LayerId = RenderFixture.LayerId, Position = new Vector2(60, 70), Scale = new Vector2(2) });

                Pixels drawn = fixture.Draw();

                Assert.Equal(new Rectangle(60, 70, 16, 8), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(new[] { Color.Red, Color.Lime }, new[] { drawn[62, 73], drawn[73, 73] });
            }
        }

        [Fact]
        public void ClippedSpriteDrawsOnlyTheTexelsInsideItsClipRegionWhereverItMoves()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Bands", 4, 8, Color.Red, Color.Lime, Color.Blue, Color.White);
                var renderer = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(Sprite(16, 8, "Bands")))
                    {
                        LayerId = RenderFixture.LayerId,
                        Position = new Vector2(100, 100),
                        ClipRegion = new Rectangle(104, 102, 8, 20)
                    };
                fixture.Scene.Functionalities.Add(renderer);

                Pixels drawn = fixture.Draw();

                Assert.Equal(new Rectangle(104, 102, 8, 6), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(new[] { Color.Lime, Color.Blue }, new[] { drawn[105, 103], drawn[110, 107] });

                renderer.Position = new Vector2(96, 100);
                drawn = fixture.Draw();

                Assert.Equal(new Rectangle(104, 102, 8, 6), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(new[] { Color.Blue, Color.White }, new[] { drawn[105, 103], drawn[110, 107] });

                renderer.ClipRegion = null;

                Assert.Equal(new Rectangle(96, 100, 16, 8), fixture.Draw().Drawn(RenderFixture.Background));
            }
        }

        [Fact]
        public void NineGridFrameReachedFromAOneQuadFrameDrawsAllItsCellsAlsoWhenRotated()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Bands", 4, 8, Color.Red, Color.Lime, Color.Blue, Color.White);
                SpriteData data = Sprite(16, 8, "Bands");
                data.States[0].Frames.Add(new SpriteFrameData { SourceRectangle = new Rectangle(0, 0, 16, 8), NineGridRectangle = new Rectangle(4, 2, 8, 4) });
                var renderer = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(data)) { LayerId = RenderFixture.LayerId, Position = new Vector2(100, 100) };
                fixture.Scene.Functionalities.Add(renderer);
                fixture.Draw();

                renderer.CurrentFrame = 1;
                Pixels drawn = fixture.Draw();

                Assert.Equal(new Rectangle(100, 100, 16, 8), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(32, drawn.Count(new Rectangle(112, 100, 4, 8), Color.White));

                // Half a turn about its position draws it upside down to the left of and above it.
                renderer.Rotation = MathHelper.Pi;
                drawn = fixture.Draw();

                Assert.Equal(new Rectangle(84, 92, 16, 8), drawn.Drawn(RenderFixture.Background));
                Assert.Equal(32, drawn.Count(new Rectangle(84, 92, 4, 8), Color.White));
            }
        }

        [Fact]
        public void SelectingAStateOfAnotherSpriteIsRefused()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Red", 4, 4, Color.Red);
                var renderer = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(Sprite(4, 4, "Red")));
                Sprite other = fixture.SpriteFactory.CreateSprite(Sprite(4, 4, "Red"));

                var error = Assert.Throws<InvalidOperationException>(() => renderer.CurrentState = other.States[0]);

                Assert.False(string.IsNullOrEmpty(error.Message));
                Assert.Same(renderer.States[0], renderer.CurrentState);
            }
        }

        [Fact]
        public void SpriteSwitchedToAStateOnAnotherTextureDrawsThatTextureBesideASpriteOnTheFirst()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Red", 4, 4, Color.Red);
                fixture.WriteTexture("Green", 4, 4, Color.Green);
                SpriteData data = Sprite(4, 4, "Red", "Green");
                var first = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(data)) { LayerId = RenderFixture.LayerId, Position = new Vector2(10, 10) };
                var second = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(data)) { LayerId = RenderFixture.LayerId, Position = new Vector2(20, 10) };
                fixture.Scene.Functionalities.Add(first);
                fixture.Scene.Functionalities.Add(second);
                fixture.Draw();

                second.CurrentStateName = "Green";
                Pixels drawn = fixture.Draw();

                Assert.Equal(16, drawn.Count(new Rectangle(10, 10, 4, 4), Color.Red));
                Assert.Equal(16, drawn.Count(new Rectangle(20, 10, 4, 4), Color.Green));

                // A state set by itself is named too, so its name can bring the other one back.
                second.CurrentState = second.States[0];
                Assert.Equal(16, fixture.Draw().Count(new Rectangle(20, 10, 4, 4), Color.Red));
                second.CurrentStateName = "Green";
                Assert.Equal(16, fixture.Draw().Count(new Rectangle(20, 10, 4, 4), Color.Green));
            }
        }

        [Fact]
        public void BackToFrontLayerDrawsTheLowerDepthOnTopWhateverOtherLayersSort()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Red", 4, 4, Color.Red);
                fixture.WriteTexture("Green", 4, 4, Color.Green);
                fixture.AddLayer("Back", SpriteSortModes.BackToFront);
                fixture.AddLayer("Front", SpriteSortModes.FrontToBack);
                var near = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(Sprite(4, 4, "Red"))) { LayerId = "Back", LayerDepth = 0.2f, Position = new Vector2(30, 30) };
                var far = new SpriteRenderer(fixture.SpriteFactory.CreateSprite(Sprite(4, 4, "Green"))) { LayerId = "Back", LayerDepth = 0.8f, Position = new Vector2(32, 30) };
                fixture.Scene.Functionalities.Add(near);
                fixture.Scene.Functionalities.Add(far);

                Pixels drawn = fixture.Draw();

                Assert.Equal(Color.Red, drawn[33, 31]);
                Assert.Equal(Color.Green, drawn[35, 31]);
            }
        }
    }
}
