#region Using directives

using System.Diagnostics;
using System.Globalization;
using System.Linq;

using TalriTia.Net.Annotations;

#endregion

namespace TalriTia.Net.Diagnostics
{
    [DebuggerNonUserCode, DebuggerStepThrough]
    internal static class AssertionHelper
    {
        #region Methods

        /// <summary>
        /// A null or empty arguments array leaves the text unchanged, so an already formatted
        /// message that is handed on is never formatted a second time.
        /// </summary>
        internal static string GetDetailMessage([NotNull] string detailMessageFormat, [CanBeNull] object[] arguments)
        {
            if (arguments == null || arguments.Length == 0)
            {
                return detailMessageFormat;
            }

            return string.Format(CultureInfo.InvariantCulture, detailMessageFormat, arguments);
        }

        internal static bool IsNullOrWhiteSpace([CanBeNull] this string value)
        {
            // Empty strings return true, because All over an empty sequence is true. This matches
            // string.IsNullOrWhiteSpace, which exists from .NET 4.
            return value == null || value.All(t => char.IsWhiteSpace(t));
        }

        #endregion
    }
}
