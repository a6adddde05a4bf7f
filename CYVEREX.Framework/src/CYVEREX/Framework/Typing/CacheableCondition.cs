using System;
using TalriTia.Net.Annotations;
using CYVEREX.Framework;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing
{
	/// <summary>
	/// Evaluators are cached per game entity through weak references. The cache does not keep an
	/// evaluator alive, and a collected one is rebuilt on demand.
	/// </summary>
	public abstract class CacheableCondition : Condition
	{
		/// <summary>
		/// When overridden in the derived classes, than creates the <see cref="ConditionEvaluator"/> instance for this <see cref="Condition"/>
		/// instance.
		/// </summary>
		/// <param name="gameEntity">
		/// The <see cref="GameEntity"/> instance, for which <see cref="ConditionEvaluator"/> instance is created.
		/// </param>
		/// <returns>
		/// Newly created and correctly initialized <see cref="ConditionEvaluator"/> instance.
		/// </returns>
		[NotNull]
		protected abstract ConditionEvaluator CreateEvaluator( [NotNull] GameEntity gameEntity );

		internal sealed override ConditionEvaluator CreateEvaluator2( [NotNull] GameEntity gameEntity )
		{
			WeakReference evaluatorReference = null;
			if ( gameEntity.rq.ContainsKey( this ) )
			{
				evaluatorReference = gameEntity.rq[this];
				if ( evaluatorReference.IsAlive )
				{
					return (ConditionEvaluator)evaluatorReference.Target;
				}
			}

			var evaluator = CreateEvaluator( gameEntity );
			evaluator.UpdateCondition();

			// A stale entry has its WeakReference reused. Adding the same key again would throw.
			if ( evaluatorReference == null )
			{
				evaluatorReference = new WeakReference( evaluator );
				gameEntity.rq.Add( this, evaluatorReference );
			}
			else
			{
				evaluatorReference.Target = evaluator;
			}

			return evaluator;
		}
	}
}
