/*
 * Adapts caller-supplied delegates to the sprite particle system contract. Creating, resetting,
 * per-frame updating and repositioning are each forwarded to the matching delegate together with
 * the current particle list. Initialize builds the particles and stores them as a read-only view
 * that every later call receives. Layer depth is written straight onto each particle, while color,
 * opacity, rotation and scale changes are ignored. Dispose disposes every particle held.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;

namespace CYVEREX.Framework.Render.Sprites
{
    /// <inheritdoc />
    [UsedImplicitly]
    public sealed partial class LambdaSpriteParticleSystem<TParticleRenderState> : ISpriteParticleSystem, IDisposable
        where TParticleRenderState : SpriteRenderState
    {
        private readonly Func<Sprite, TParticleRenderState[]> createParticles;
        private readonly Action<ReadOnlyCollection<TParticleRenderState>> resetAction;
        private readonly Action<GameTime, ReadOnlyCollection<TParticleRenderState>> updateAction;
        private readonly Action<ReadOnlyCollection<TParticleRenderState>, Vector2, Vector2> updatePositionAction;
        /// <summary>
        /// Set only when the result of Initialize is enumerated. Until then it is null, and that
        /// null is what Reset, Update and UpdateParticlesPosition pass to their delegates.
        /// </summary>
        private ReadOnlyCollection<TParticleRenderState> particles;

        public LambdaSpriteParticleSystem(
            [NotNull] Func<Sprite, TParticleRenderState[]> createParticles,
            [NotNull] Action<ReadOnlyCollection<TParticleRenderState>> reset,
            [NotNull] Action<GameTime, ReadOnlyCollection<TParticleRenderState>> update,
            [NotNull] Action<ReadOnlyCollection<TParticleRenderState>, Vector2, Vector2> updateParticlesPosition)
        {
            this.createParticles = createParticles;
            updatePositionAction = updateParticlesPosition;
            updateAction = update;
            resetAction = reset;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            DisposeParticles(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public IEnumerable<SpriteRenderState> Initialize(Sprite sprite)
        {
            // Initialize is an iterator, so this body runs only when the caller starts enumerating
            // the result, not when Initialize is called. Enumerating it again calls
            // createParticles again and replaces the stored particles.
            TParticleRenderState[] createdParticles = createParticles(sprite);
            particles = new ReadOnlyCollection<TParticleRenderState>(createdParticles);

            // Yields from the array rather than from the read-only view, but both expose the same
            // elements.
            foreach (TParticleRenderState particle in createdParticles)
                yield return particle;
        }

        /// <inheritdoc />
        public void Reset() => resetAction(particles);

        /// <inheritdoc />
        public void Update(GameTime gameTime) => updateAction(gameTime, particles);

        /// <inheritdoc />
        public void UpdateParticlesColor(Color color)
        {
            // Skip color because it is not necessary
        }

        /// <inheritdoc />
        public void UpdateParticlesLayerDepth(float layerDepth)
        {
            // Assigns the depth directly rather than through a delegate, so every particle ends up
            // at the given layer depth.
            for (int j = 0; j < particles.Count; j++)
            {
                TParticleRenderState particle = particles[j];
                particle.LayerDepth = layerDepth;
            }
        }

        /// <inheritdoc />
        public void UpdateParticlesOpacity(float opacity)
        {
            // Skip opacity because it is not necessary
        }

        /// <inheritdoc />
        public void UpdateParticlesPosition(Vector2 oldPosition, Vector2 newPosition) =>
            updatePositionAction(particles, oldPosition, newPosition);

        /// <inheritdoc />
        public void UpdateParticlesRotation(float oldRotation, float newRotation)
        {
            // Skip rotation because it is not necessary
        }

        /// <inheritdoc />
        public void UpdateParticlesScale(Vector2 oldScale, Vector2 newScale)
        {
            // Skip scale because it is not necessary
        }

        private void DisposeParticles(bool disposing)
        {
            // Work happens only on the disposing path, which disposes the particles in list order.
            if (disposing)
                foreach (TParticleRenderState particle in particles)
                    particle.Dispose();
        }
    }
}
