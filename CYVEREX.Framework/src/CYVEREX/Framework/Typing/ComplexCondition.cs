using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Templates;

namespace CYVEREX.Framework.Typing
{
    /// <summary>
    ///   Embodies the concept of the condition, consisting from the set of other conditions.
    /// </summary>
    public abstract class ComplexCondition : Condition
    {
        /// <summary>
        ///   Gets the collection of composed conditions.
        /// </summary>
        public abstract ReadOnlyCollection<Condition> InnerConditions { get; }
    }
}
