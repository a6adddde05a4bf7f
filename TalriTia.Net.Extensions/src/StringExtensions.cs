using System;
using System.Globalization;
using System.Linq;
using TalriTia.Net.Annotations;
// ReSharper disable CheckNamespace

namespace TalriTia.Net.Extensions
{
    /// <summary>
    /// Contains string extension methods
    /// </summary>
    [UsedImplicitlyAttribute(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public static class StringExtensions
    {
        /// <summary>
        /// Indicates whether a specified string is null, empty, or consists only of white-space characters.
        /// </summary>
        /// <param name="value">The string to test</param>
        /// <returns>true if the value parameter is null or System.String.Empty, or if value consists
        /// exclusively of white-space characters.</returns>
        [AssertionMethod]
        public static bool IsNullOrWhiteSpace([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this 
            string value)
        {
            // A null string yields true through the null-coalescing fallback, and an empty string
            // also yields true because All over no characters succeeds. For " a", the scan stops
            // at 'a' and returns false.
            return value?.All(Char.IsWhiteSpace) ?? true;
        }

        /// <summary>
        /// A smart <see cref="String.Format(IFormatProvider,String,Object[])" /> for an invariant culture.
        /// </summary>
        /// <param name="format">The string to format.</param>
        /// <param name="arguments">The optional arguments.</param>
        /// <returns>The formatted <see cref="String" /></returns>
        [StringFormatMethod("format")]
        public static string FormatInvariant([NotNull] this string format, [CanBeNull] params object[] arguments)
        {
            // The invariant culture keeps output the same on every machine. For example, 1.5
            // always formats as "1.5", never "1,5" under a comma-decimal culture. A null format or
            // an explicitly null arguments array makes String.Format throw ArgumentNullException.
            return String.Format(CultureInfo.InvariantCulture, format, arguments);
        }

        /// <summary>
        /// A smart <see cref="String.Format(IFormatProvider,String,Object[])" /> for a specified culture.
        /// </summary>
        /// <param name="format">The string to format.</param>
        /// <param name="formatProvider">The <see cref="IFormatProvider" /> to use with the string.</param>
        /// <param name="arguments">The optional arguments.</param>
        /// <returns>The formatted <see cref="String" /></returns>
        [StringFormatMethod("format")]
        public static string Format([NotNull] this string format, [NotNull] IFormatProvider formatProvider,
            [CanBeNull] params object[] arguments)
        {
            // Number and date text follows the given provider. If the provider is null,
            // String.Format falls back to the current culture.
            return string.Format(formatProvider, format, arguments);
        }
    }
}
