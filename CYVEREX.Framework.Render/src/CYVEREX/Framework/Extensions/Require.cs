namespace CYVEREX.Framework.Extensions
{
    using System;

    using TalriTia.Net.Annotations;

    /// <summary>
    /// Argument checks that throw the matching argument exception.
    /// </summary>
    internal static class Require
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when the value is <c>null</c>.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="parameterName">The argument name.</param>
        [AssertionMethod]
        public static void NotNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] object value, [InvokerParameterName] string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when the condition does not hold.
        /// </summary>
        /// <param name="condition">Whether the argument is in range.</param>
        /// <param name="parameterName">The argument name.</param>
        [AssertionMethod]
        public static void ArgumentInRange([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, [InvokerParameterName] string parameterName)
        {
            if (!condition)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }
    }
}
