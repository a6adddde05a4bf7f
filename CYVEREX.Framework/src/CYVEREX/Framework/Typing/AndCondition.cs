using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;
using CYVEREX.Framework;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing
{
	/// <summary>
	/// Represents an 'and' combinator of inner conditions.
	/// </summary>
	public class AndCondition : ComplexCondition
	{
		private readonly ReadOnlyCollection<Condition> conditions;

		/// <summary>
		/// Initializes a new instance of the <see cref="AndCondition"/> class with the specified list of inner conditions.
		/// </summary>
		/// <param name="innerConditions">
		/// The list of inner condition.
		/// </param>
		public AndCondition( [NotNull] IList<Condition> innerConditions )
		{
			// ReadOnlyCollection wraps the given list without copying. Later changes to that list
			// show through InnerConditions.
			conditions = new ReadOnlyCollection<Condition>( innerConditions );
		}

		/// <summary>
		/// Gets the list of inner condition.
		/// </summary>
		/// <value>
		/// The list of inner condition.
		/// </value>
		public override ReadOnlyCollection<Condition> InnerConditions
		{
			get
			{
				return conditions;
			}
		}

		internal override ConditionEvaluator CreateEvaluator2( [NotNull] GameEntity gameEntity )
		{
			// A new evaluator is built on every call; it is not cached per entity like
			// CacheableCondition's evaluators.
			var ce = new AndConditionEvaluator( this, gameEntity );
			// The inner evaluators already exist when the base constructor returns, so the result
			// can be computed right away.
			ce.UpdateCondition();
			return ce;
		}
	}
}
