/*
 * Describes a game object type by its own condition and an optional base type. The constructor
 * computes FinalCondition once, as an AndCondition of the base type's final condition and this
 * type's own. A chain of types therefore collects the condition of every ancestor. A type with no
 * base uses its own condition unchanged.
 */
namespace CYVEREX.Framework.Typing
{
    #region Using Directives

    using System.Collections.Generic;

    using CYVEREX.Framework.Bindings;
    using CYVEREX.Framework.Hierarchy;

    using TalriTia.Net.Annotations;

    #endregion
    
    public class GameObjectType
    {
        #region Fields

        private readonly Condition finalCondition;

        private readonly Condition condition;

        #endregion

        #region Constructors and Destructors

        public GameObjectType([NotNull] Condition condition, [CanBeNull] GameObjectType baseType)
        {
            this.BaseType = baseType;
            this.condition = condition;
            if (BaseType != null)
            {
                // The base comes first, then this type's own condition. For a chain A, B, C, the
                // final condition of C is And(And(A, B), C).
                var conditionList = new List<Condition>
                {
                    BaseType.FinalCondition,
                    this.condition
                };
                this.finalCondition = new AndCondition(conditionList);
            }
            else
            {
                this.finalCondition = this.condition;
            }
        }

        #endregion

        #region Public Properties

        public GameObjectType BaseType { get; }

        public Condition Condition => this.condition;

        public Condition FinalCondition => this.finalCondition;

        #endregion
    }
}
