#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using TalriTia.Net.Annotations;

#endregion

namespace TalriTia.Net.Diagnostics
{
    /// <summary>
    /// The <see cref="Assert"/> class provides conditional Assert* methods for testing conditions you expect to be true.
    /// These are removed from release builds.
    /// 
    /// See "Assert" class description for more details.
    /// </summary>
    [DebuggerStepThrough, DebuggerNonUserCode, 
    UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public static class CollectionAssert
    {
        #region Public methods

        /// <summary>Asserts that every element of sequence <paramref name="collection" /> is unique.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void AllElementsAreUnique<T>([NotNull] IEnumerable<T> collection, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            // Distinct uses the default equality comparer for T. The collection is enumerated
            // twice here and once more for Distinct, so a one-shot or lazily generated sequence
            // can give wrong counts.
            IEnumerable<T> uniqueItems = collection.Distinct();
            // Comparing the two counts means that, for example, {1, 2, 2} gives 2 against 3 and
            // fails. An empty collection passes.
            if (uniqueItems.Count() == collection.Count())
            {
                return;
            }

            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.Fail(detailMessage);
        }

        /// <summary>Asserts that sequence <paramref name="collection" /> contains given <paramref name="item"/>.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void Contains<T>([NotNull] IEnumerable<T> collection, [NotNull] T item, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            // Contains on IEnumerable uses ICollection.Contains when the collection implements it,
            // otherwise a linear scan with the default comparer.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.IsTrue(collection.Contains(item), detailMessage);
        }

        /// <summary>Asserts that at least one element in sequence <paramref name="collection" /> matches the predicate.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void Contains<T>([NotNull] IEnumerable<T> collection, [NotNull] Func<T, bool> predicate,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            // Where followed by Any stops at the first match, so the predicate may run on only
            // part of the collection.
            Assert.IsTrue(collection.Where(predicate).Any(), detailMessage);
        }

        /// <summary>Asserts that dictionary <paramref name="dictionary" /> contains given <paramref name="key"/>.</summary>
        [Conditional("DEBUG"), StringFormatMethod("detailMessageFormat")]
        public static void ContainsKey<TKey, TValue>([NotNull] IDictionary<TKey, TValue> dictionary,
                [NotNull] TKey key, [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // Lookup semantics follow the dictionary's own comparer. A null key throws
            // ArgumentNullException for Dictionary rather than asserting.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.IsTrue(dictionary.ContainsKey(key), detailMessage);
        }

        /// <summary>Asserts that sequence <paramref name="collection" /> is empty.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsEmpty<T>([NotNull] IEnumerable<T> collection, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            // Any advances the enumerator at most once, so a lazy sequence's first element may be
            // produced as a side effect.
            Assert.IsTrue(!collection.Any(), detailMessage);
        }

        /// <summary>Asserts that sequence <paramref name="collection" /> contains one or more items.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsNotEmpty<T>([NotNull] IEnumerable<T> collection, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.IsTrue(collection.Any(), detailMessage);
        }

        /// <summary>Asserts that sequence <paramref name="collection" /> does not contain <paramref name="item" />.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void NotContains<T>([NotNull] IEnumerable<T> collection, [NotNull] T item, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.IsTrue(!collection.Contains(item), detailMessage);
        }

        /// <summary>Checks that no element in <paramref name="collection"/> matches the predicate.</summary>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void NotContains<T>([NotNull] IEnumerable<T> collection, [NotNull] Func<T, bool> predicate,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.IsTrue(!collection.Where(predicate).Any(), detailMessage);
        }

        /// <summary>Assertion that dictionary <paramref name="dictionary" /> does not contain pair &lt;<paramref name="key"/>, <paramref name="value"/>&gt;.</summary>
        [Conditional("DEBUG"), StringFormatMethod("detailMessageFormat")]
        public static void NotContains<TKey, TValue>([NotNull] IDictionary<TKey, TValue> dictionary, [NotNull] TKey key,
                [NotNull] TValue value, [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // Pair equality is decided by the dictionary's ICollection<KeyValuePair>.Contains. For
            // Dictionary, this checks the key and then compares the value with the default
            // comparer, so a matching key with a different value passes.
            KeyValuePair<TKey, TValue> keyValue = new KeyValuePair<TKey, TValue>(key, value);

            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            // The ICollection<KeyValuePair<TKey, TValue>> overload is used here, not LINQ, because
            // IDictionary implements it directly.
            Assert.IsTrue(!dictionary.Contains(keyValue), detailMessage);
        }

        /// <summary>Asserts that dictionary <paramref name="dictionary" /> does not contain key <paramref name="key"/>.</summary>
        [Conditional("DEBUG"), StringFormatMethod("detailMessageFormat")]
        public static void NotContainsKey<TKey, TValue>([NotNull] IDictionary<TKey, TValue> dictionary, [NotNull] TKey key,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Assert.IsTrue(!dictionary.ContainsKey(key), detailMessage);
        }

        #endregion
    }
}
