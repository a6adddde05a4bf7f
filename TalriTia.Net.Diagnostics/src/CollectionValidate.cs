#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using TalriTia.Net.Annotations;

#endregion

namespace TalriTia.Net.Diagnostics
{
    /// <summary>
    /// Validates assumptions about collections. Failed checks throw an <see cref="InvalidOperationException"/>
    /// and remain in release builds.
    /// </summary>
    [DebuggerStepThrough, DebuggerNonUserCode, 
    UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public static class CollectionValidate
    {
        #region Public methods

        /// <summary>Checks that collection <paramref name="collection" /> is empty.</summary>
        /// <param name="collection">Collection to check.</param>
        /// <param name="messageFormat">Message format.</param>
        /// <param name="messageArguments">Format arguments.</param>
        [StringFormatMethod("messageFormat")]
        public static void IsEmpty<TItem>([NotNull] IEnumerable<TItem> collection, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            // Any on a lazy sequence may enumerate its first element, so a single-use sequence
            // loses that element for the caller.
            if (!collection.Any())
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Asserts that sequence <paramref name="collection" /> does not contain any item matches the predicate.</summary>
        [StringFormatMethod("messageFormat")]
        public static void NotContains<TItem>([NotNull] IEnumerable<TItem> collection, [NotNull] Func<TItem, bool> predicate,
            [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // Any with a predicate stops at the first match. An empty collection always passes.
            if (!collection.Any(predicate))
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Checks that collection <paramref name="collection" /> contains an item matching the predicate.</summary>
        [StringFormatMethod("messageFormat")]
        public static void Contains<TItem>([NotNull] IEnumerable<TItem> collection, [NotNull] Func<TItem, bool> predicate,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // An empty collection always fails here, because no element can match.
            if (collection.Any(predicate))
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Checks that collection <paramref name="collection" /> is not empty.</summary>
        [StringFormatMethod("messageFormat")]
        public static void IsNotEmpty<TItem>([NotNull] IEnumerable<TItem> collection, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            if (collection.Any())
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Formatting happens only on failure, so passing checks cost nothing beyond the test
        /// itself. A format that does not match its arguments throws FormatException instead of
        /// InvalidOperationException.
        /// </summary>
        private static void ThrowException([NotNull] string messageFormat, [CanBeNull] object[] messageArguments)
        {
            string message = string.Format(CultureInfo.InvariantCulture, messageFormat, messageArguments);
            // InvalidOperationException is used instead of an argument exception, because these
            // checks concern state rather than a named parameter.
            throw new InvalidOperationException(message);
        }

        #endregion
    }
}
