using System;
using System.Runtime.CompilerServices;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.BoundingVolumes;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Typing;

namespace CYVEREX.Framework
{
    /// <summary>
    /// Gives access to the bounding volume of a game object through its current IntersectionVolume
    /// functionality, and reports when that volume changes.
    /// </summary>
    public class IntersectingObject : GameObjectInterface
    {
        public IntersectingObject([NotNull] GameObject gameEntity)
            : base(BaseGameObjectTypes.IntersectingObjectType, gameEntity)
        {
            // The evaluator reports which IntersectionVolume is current. The handler moves the
            // Changed subscription to any replacement.
            this.conditionEvaluator = (FunctionalityExistsConditionEvaluator)ConditionEvaluator;
            this.conditionEvaluator.FunctionalityChanged += HandleFunctionalityChanged;
            SetIntersectionVolume((IntersectionVolume)this.conditionEvaluator.Functionality);
        }

        /// <summary>
        /// Raised with this wrapper as sender when the current volume changes.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// The volume of the current IntersectionVolume, or null while the object has none.
        /// </summary>
        [CanBeNull]
        public BoundingVolume BoundingVolume
        {
            get { return intersectionVolume == null ? null : intersectionVolume.BoundingVolume; }
        }

        /// <summary>
        /// Hands out one wrapper per game object, so a wrapper cast again later carries the same
        /// subscriptions and can unsubscribe them.
        /// </summary>
        public static explicit operator IntersectingObject([NotNull] GameObject gameObject)
        {
            return wrappers.GetValue(gameObject, CreateIntersectingObject);
        }

        private static IntersectingObject CreateIntersectingObject([NotNull] GameObject gameObject)
        {
            return new IntersectingObject(gameObject);
        }

        private void HandleFunctionalityChanged([NotNull] object sender, [NotNull] FunctionalityExistsConditionEvaluatorEventArgs e)
        {
            SetIntersectionVolume((IntersectionVolume)e.NewFunctionality);
        }

        private void HandleIntersectionVolumeChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private void SetIntersectionVolume([CanBeNull] IntersectionVolume value)
        {
            if (intersectionVolume != null)
            {
                intersectionVolume.Changed -= HandleIntersectionVolumeChanged;
            }

            intersectionVolume = value;
            if (intersectionVolume != null)
            {
                intersectionVolume.Changed += HandleIntersectionVolumeChanged;
            }
        }

        private static readonly ConditionalWeakTable<GameObject, IntersectingObject> wrappers = new ConditionalWeakTable<GameObject, IntersectingObject>();
        private readonly FunctionalityExistsConditionEvaluator conditionEvaluator;
        private IntersectionVolume intersectionVolume;
    }
}
