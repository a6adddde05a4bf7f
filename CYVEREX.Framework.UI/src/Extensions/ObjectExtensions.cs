namespace CYVEREX.Framework.Extensions
{
    using System;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    /// <summary>
    /// Extension methods for any reference.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Calls <paramref name="action" /> with <paramref name="value" /> unless the value is null.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="value">The value, which may be null.</param>
        /// <param name="action">The action to call with the value.</param>
        public static void IfNotNull<T>([CanBeNull] this T value, [NotNull] Action<T> action)
            where T : class
        {
            Validate.ArgumentNotNull(action, "action");

            if (value != null)
            {
                action(value);
            }
        }
    }
}
