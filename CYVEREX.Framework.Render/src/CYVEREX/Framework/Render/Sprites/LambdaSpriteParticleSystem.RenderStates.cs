/*
 * Builds a sprite's particle render states through the createParticles delegate, stores them as a
 * read-only list and yields them in order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;

namespace CYVEREX.Framework.Render.Sprites
{
	/// <summary>
	/// Lambda表达式粒子系统
	/// </summary>
	public sealed partial class LambdaSpriteParticleSystem<TParticleRenderState> : ISpriteParticleSystem
		where TParticleRenderState : SpriteRenderState					 
	{
		[NotNull]
		private IEnumerable<SpriteRenderState> GetRenderStates([NotNull] Sprite sprite)
		{
			// Runs only once enumeration starts, and again on each new enumeration, replacing the
			// stored particles.
			this.particles = new ReadOnlyCollection<TParticleRenderState>(this.createParticles(sprite));
			for (int index = 0; index < this.particles.Count; index++)
			{
				yield return this.particles[index];
			}
		}
	}
}
