/*
 * Provides the base for bounding volumes whose pairwise containment, intersection and merge tests
 * are dispatched through static tables. Each table is keyed first by the runtime type of the first
 * operand, then by that of the second. Derived types fill the tables with the Register methods,
 * and the instance Contains, Intersects and Merge forward to the static ones with this as the
 * first operand. A pair must be registered for the exact runtime types in that order; a missing
 * pair makes the dictionary indexer throw KeyNotFoundException. Changed is an event whose
 * subscription is lock-free, raised by OnChanged.
 */
using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;

namespace CYVEREX.Framework.BoundingVolumes
{
    public abstract class BoundingVolume : DependencyObject
    {
        /// <summary>
        /// Keys are exact runtime types, so a registration for a base type does not cover its
        /// subclasses, and a pair (A, B) does not cover (B, A).
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<Type, ContainmentTestMethod>> contains = new Dictionary<Type, Dictionary<Type, ContainmentTestMethod>>();
        private static readonly Dictionary<Type, Dictionary<Type, IntersectionTestMethod>> intersections = new Dictionary<Type, Dictionary<Type, IntersectionTestMethod>>();
        private static readonly Dictionary<Type, Dictionary<Type, MergeMethod>> merges = new Dictionary<Type, Dictionary<Type, MergeMethod>>();
        
        private EventHandler changed;
        
        public event EventHandler Changed
        {
            add
            {
                // Retries the combine until CompareExchange finds the field unchanged since it was
                // read, so concurrent subscribers do not drop each other's handlers. For example,
                // if another thread stores D between the read and the exchange, CompareExchange
                // returns D, and the loop recombines from D and tries again.
                EventHandler originalValue;
                EventHandler newValue;
                var current = changed;
                do
                {
                    originalValue = current;
                    newValue = (EventHandler) Delegate.Combine(originalValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref changed, newValue, originalValue);
                } while (current != originalValue);
            }
            remove
            {
                // Same compare-and-retry loop as add, removing the handler instead of combining
                // it.
                EventHandler originalValue;
                EventHandler newValue;
                EventHandler current = changed;
                do
                {
                    originalValue = current;
                    newValue = (EventHandler)Delegate.Remove(originalValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref changed, newValue, originalValue);
                } while (current != originalValue);
            }
        }

        public static ContainmentType Contains([NotNull] BoundingVolume boundingVolume1, [NotNull] BoundingVolume boundingVolume2)
        {
            // Throws KeyNotFoundException when either runtime type has no registered method for
            // this operand order; the delegate receives both operands as given, uncast.
            return BoundingVolume.contains[boundingVolume1.GetType()][boundingVolume2.GetType()](boundingVolume1, boundingVolume2);
        }

        public static bool Intersects([NotNull] BoundingVolume boundingVolume1, [NotNull] BoundingVolume boundingVolume2)
        {
            return BoundingVolume.intersections[boundingVolume1.GetType()][boundingVolume2.GetType()](boundingVolume1, boundingVolume2);
        }

        /// <summary>
        /// The returned volume's type is whatever the registered MergeMethod produces for this
        /// pair.
        /// </summary>
        public static BoundingVolume Merge([NotNull] BoundingVolume boundingVolume1, [NotNull] BoundingVolume boundingVolume2)
        {
            return BoundingVolume.merges[boundingVolume1.GetType()][boundingVolume2.GetType()](boundingVolume1, boundingVolume2);
        }

        public ContainmentType Contains([NotNull] BoundingVolume boundingVolume)
        {
            return BoundingVolume.Contains(this, boundingVolume);
        }

        public bool Intersects([NotNull] BoundingVolume boundingVolume)
        {
            return BoundingVolume.Intersects(this, boundingVolume);
        }

        public BoundingVolume Merge([NotNull] BoundingVolume boundingVolume)
        {
            return BoundingVolume.Merge(this, boundingVolume);
        }
        
        protected static void RegisterContainsDelegate<TFirstOperand, TSecondOperand>([NotNull] ContainmentTestMethod method)
            where TFirstOperand : BoundingVolume where TSecondOperand : BoundingVolume
        {
            Type firstOperandType = typeof(TFirstOperand);
            Type secondOperandType = typeof(TSecondOperand);
            if (!BoundingVolume.contains.ContainsKey(firstOperandType))
            {
                BoundingVolume.contains.Add(firstOperandType, new Dictionary<Type, ContainmentTestMethod>());
            }
            // Dictionary.Add throws ArgumentException if this ordered pair is already registered,
            // so each pair can be registered only once in the table shared by every subclass.
            BoundingVolume.contains[firstOperandType].Add(secondOperandType, method);
        }

        protected static void RegisterIntersectsDelegate<TFirstOperand, TSecondOperand>([NotNull] IntersectionTestMethod method)
            where TFirstOperand : BoundingVolume where TSecondOperand : BoundingVolume
        {
            Type firstOperandType = typeof(TFirstOperand);
            Type secondOperandType = typeof(TSecondOperand);
            if (!BoundingVolume.intersections.ContainsKey(firstOperandType))
            {
                BoundingVolume.intersections.Add(firstOperandType, new Dictionary<Type, IntersectionTestMethod>());
            }
            BoundingVolume.intersections[firstOperandType].Add(secondOperandType, method);
        }

        protected static void RegisterMergeDelegate<TFirstOperand, TSecondOperand>([NotNull] MergeMethod method)
            where TFirstOperand : BoundingVolume where TSecondOperand : BoundingVolume
        {
            Type firstOperandType = typeof(TFirstOperand);
            Type secondOperandType = typeof(TSecondOperand);
            if (!BoundingVolume.merges.ContainsKey(firstOperandType))
            {
                BoundingVolume.merges.Add(firstOperandType, new Dictionary<Type, MergeMethod>());
            }
            BoundingVolume.merges[firstOperandType].Add(secondOperandType, method);
        }
        protected delegate ContainmentType ContainmentTestMethod(BoundingVolume boundingVolume1, BoundingVolume boundingVolume2);

        protected delegate bool IntersectionTestMethod(BoundingVolume boundingVolume1, BoundingVolume boundingVolume2);
        protected delegate BoundingVolume MergeMethod(BoundingVolume boundingVolume1, BoundingVolume boundingVolume2);


        /// <summary>
        /// Raises Changed with this as the sender and EventArgs.Empty; nothing is raised when there
        /// are no subscribers.
        /// </summary>
        protected void OnChanged()
        {
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }
    }
}
