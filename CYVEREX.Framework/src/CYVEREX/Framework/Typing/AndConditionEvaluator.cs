using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing
{
	/// <summary>
	/// Represents an 'and' combinator of inner conditions evaluators for specified game entity.
	/// </summary>
	public class AndConditionEvaluator : ComplexConditionEvaluator
	{
		private readonly AndCondition condition;

		/// <summary>
		/// Initializes a new instance of the <see cref="AndConditionEvaluator"/> class with the specified <see cref="AndCondition"/>
		/// and the specified <see cref="GameEntity"/> instances.
		/// </summary>
		/// <param name="andCondition">
		/// The <see cref="AndCondition"/> instance, for which <see cref="AndConditionEvaluator"/> instance is created.
		/// </param>
		/// <param name="gameEntity">
		/// The <see cref="GameEntity"/> instance, for which <see cref="AndConditionEvaluator"/> instance is created.
		/// </param>
		public AndConditionEvaluator( [NotNull] AndCondition andCondition, [NotNull] GameEntity gameEntity )
			: base( andCondition, gameEntity )
		{
			condition = andCondition;
		}

		/// <summary>
		/// Gets the <see cref="AndCondition"/> instance, for which the evaluator is created.
		/// </summary>
		public AndCondition Condition
		{
			get
			{
				return condition;
			}
		}

		/// <summary>
		/// Reads the inner evaluators' current results without re-evaluating them. An empty inner
		/// list yields true.
		/// </summary>
		internal override void UpdateCondition()
		{
			foreach ( var condEval in InnerEvaluators )
			{
				// The first unmet inner condition decides the result; the remaining ones are not
				// checked.
				if ( !condEval.ConditionIsMet )
				{
					ConditionIsMet = false;
					return;
				}
			}
			ConditionIsMet = true;
		}
	}
}
