using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Templates;

namespace CYVEREX.Framework.Typing
{
    /// <summary>
    ///   Embodies the concept of the condition: it is supposed to display some information
    ///   from the perspective of the existence in the condition whether some other conditions are true.
    /// </summary>
    public abstract class Condition
    {
        /// <summary>
        /// Being internal and abstract, this lets only this assembly define concrete condition
        /// types.
        /// </summary>
        internal abstract ConditionEvaluator CreateEvaluator2([NotNull] GameEntity entity);
    }
}
