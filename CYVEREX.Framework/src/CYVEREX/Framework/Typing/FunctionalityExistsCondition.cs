/*
 * Describes the condition that a functionality of one exact type exists under a game entity, and
 * creates the evaluator that checks it for a given entity. Equality and hashing depend only on the
 * stored type, so two instances for the same type compare equal.
 */
using System;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing {
    public class FunctionalityExistsCondition : CacheableCondition {
        private readonly Type _functionalityType;

        public FunctionalityExistsCondition([NotNull] Type functionalityType) {
            _functionalityType = functionalityType;
        }

        public Type FunctionalityType {
            get { return _functionalityType; }
        }

        public bool Equals([CanBeNull] FunctionalityExistsCondition functionalityExistsCondition) {
            if (ReferenceEquals(null, functionalityExistsCondition)) return false;
            if (ReferenceEquals(this, functionalityExistsCondition)) return true;
            return Equals(functionalityExistsCondition._functionalityType, _functionalityType);
        }

        public override bool Equals([CanBeNull] object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type check means an instance of a derived class is never equal to this one,
            // even with the same functionality type.
            if (obj.GetType() != typeof (FunctionalityExistsCondition)) return false;
            return Equals((FunctionalityExistsCondition) obj);
        }

        public override int GetHashCode() {
            // Consistent with Equals, which compares only the stored type, so equal conditions
            // hash alike.
            return _functionalityType.GetHashCode();
        }

        protected override ConditionEvaluator CreateEvaluator([NotNull] GameEntity gameEntity) {
            return new FunctionalityExistsConditionEvaluator(this, gameEntity);
        }
    }
}
