using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;
using CYVEREX.Framework;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing
{
	/// <summary>
	/// Defines an abstract class for evaluator of <see cref="ComplexCondition"/> for specified game entity.
	/// </summary>
	public abstract class ComplexConditionEvaluator : ConditionEvaluator
	{
		private readonly ReadOnlyCollection<ConditionEvaluator> innerEvaluators;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexConditionEvaluator"/> class with the specified <see cref="ComplexCondition"/>
		/// and the specified <see cref="GameEntity"/> instances.
		/// </summary>
		/// <param name="condition">
		/// The <see cref="ComplexCondition"/> instance, for which <see cref="ComplexConditionEvaluator"/> instance is created.
		/// </param>
		/// <param name="gameEntity">
		/// The <see cref="GameEntity"/> instance, for which <see cref="ComplexConditionEvaluator"/> instance is created.
		/// </param>
		protected ComplexConditionEvaluator( [NotNull] ComplexCondition condition, [NotNull] GameEntity gameEntity )
			: base( gameEntity )
		{
			// Inner evaluators are created once, in InnerConditions order, and that order is the
			// order the 'and' evaluator checks them. Cacheable inner conditions may hand back an
			// evaluator shared on the entity. A change of any inner evaluator updates this one.
			var list = new List<ConditionEvaluator>();
			foreach ( var cond in condition.InnerConditions )
			{
				var evaluator = cond.CreateEvaluator2( GameEntity );
				evaluator.ConditionStateChanged += ( sender, e ) => UpdateCondition();
				list.Add( evaluator );
			}

			// This snapshot is fixed. Later changes to the condition's inner list are not
			// reflected here.
			innerEvaluators = new ReadOnlyCollection<ConditionEvaluator>( list );
		}

		/// <summary>
		/// Gets the list of inner conditions evaluators.
		/// </summary>
		/// <value>
		/// The list of inner conditions evaluators.
		/// </value>
		public ReadOnlyCollection<ConditionEvaluator> InnerEvaluators
		{
			get
			{
				return innerEvaluators;
			}
		}
	}
}
