namespace CYVEREX.Framework.Extensions
{
    using System;

    using TalriTia.Net.Annotations;

    /// <summary>
    /// String helpers.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Compares two strings ordinally; either may be <c>null</c>, and two <c>null</c>s are equal.
        /// </summary>
        /// <param name="value">The string, or <c>null</c>.</param>
        /// <param name="other">The other string, or <c>null</c>.</param>
        /// <returns><c>true</c> if both are equal.</returns>
        public static bool SafeEquals([CanBeNull] this string value, [CanBeNull] string other)
        {
            return string.Equals(value, other, StringComparison.Ordinal);
        }
    }
}
