using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Sprites;
using Xunit;

namespace Tests.Render
{
    public class ParticleTests
    {
        [Fact]
        public void ParticleSystemDrawsItsParticlesMovingEachFrameUntilStopped()
        {
            using (var fixture = new RenderFixture())
            {
                fixture.WriteTexture("Red", 4, 4, Color.Red);
                Sprite sprite = fixture.SpriteFactory.CreateSprite(SpriteDrawingTests.Sprite(4, 4, "Red"));
                var system = new LambdaSpriteParticleSystem<SpriteRenderState>(
                    s => Enumerable.Range(0, 3).Select(i => CreateParticle(s, i)).ToArray(),
                    Reset,
                    (gameTime, particles) =>
                        {
                            foreach (SpriteRenderState particle in particles)
                            {
                                particle.Position += new Vector2(0, 10);
                            }
                        },
                    (particles, oldPosition, newPosition) => { });
                var renderer = new SpriteParticlesRenderer(sprite, system) { LayerId = RenderFixture.LayerId };
                fixture.Scene.Functionalities.Add(renderer);

                Assert.Equal(new Rectangle(50, 310, 44, 4), fixture.Draw().Drawn(RenderFixture.Background));
                Assert.Equal(new Rectangle(50, 320, 44, 4), fixture.Draw().Drawn(RenderFixture.Background));

                renderer.Stop();

                Assert.Equal(new Rectangle(50, 300, 44, 4), fixture.Draw().Drawn(RenderFixture.Background));
                Assert.Equal(new Rectangle(50, 300, 44, 4), fixture.Draw().Drawn(RenderFixture.Background));
            }
        }

        private static SpriteRenderState CreateParticle(Sprite sprite, int index)
        {
            SpriteRenderState particle = SpriteRenderState.Create();
            particle.Initialize(sprite.Content);
            particle.Position = new Vector2(50 + 20 * index, 300);
            return particle;
        }

        private static void Reset(ReadOnlyCollection<SpriteRenderState> particles)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].Position = new Vector2(50 + 20 * i, 300);
            }
        }
    }
}
