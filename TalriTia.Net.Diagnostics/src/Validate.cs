#region Using Directives

using System;
using System.Diagnostics;
using System.Globalization;

using TalriTia.Net.Annotations;

#endregion

namespace TalriTia.Net.Diagnostics
{
    /// <summary>Validates assumption for parameters and / or conditions of the methods.</summary>
    [DebuggerStepThrough, DebuggerNonUserCode,
    UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public static class Validate
    {
        #region Public methods

        /// <summary>Validates that given instance is not null. Used to validate method parameters.</summary>
        [AssertionMethod]
        public static void ArgumentNotNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] object argument,
                [NotNull, InvokerParameterName] string argumentName)
        {
            if (argument != null)
            {
                return;
            }

            // The name is passed as a format argument, so braces in it are printed literally.
            string message = string.Format(CultureInfo.InvariantCulture, "{0} is null.", argumentName);

            // ParamName is set to argumentName, so callers and tools can identify the parameter
            // without parsing the message.
            throw new ArgumentNullException(argumentName, message);
        }

        /// <summary>Validates that given string is not null or empty. Used to validate method parameters.</summary>
        [AssertionMethod]
        public static void ArgumentNotNullOrEmpty([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull, InvokerParameterName]string argumentName)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return;
            }

            string message = string.Format(
                CultureInfo.InvariantCulture, "{0} is null or empty.", argumentName);

            // An empty string also raises ArgumentNullException, not ArgumentException, so catch
            // blocks for ArgumentException still see it as its subclass.
            throw new ArgumentNullException(argumentName, message);
        }

        /// <summary>Validates that given string is not null or consists of only whitespaces.</summary>
        [AssertionMethod]
        public static void ArgumentNotNullOrWhiteSpace([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull, InvokerParameterName] string argumentName)
        {
            // The local extension is used, so a null value is handled without a dereference, and
            // "" or "  " both throw.
            if (!value.IsNullOrWhiteSpace())
            {
                return;
            }

            string message = string.Format(
                CultureInfo.InvariantCulture, "{0} is null or whitespace.", argumentName);

            // Whitespace-only input is reported as ArgumentNullException, just like null.
            throw new ArgumentNullException(argumentName, message);
        }

        /// <summary>Validates that value is not null.</summary>
        [AssertionMethod, StringFormatMethod("messageFormat")]
        public static void IsNotNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] object value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            if (value != null)
            {
                return;
            }

            // Non-argument checks throw InvalidOperationException, unlike the Argument* methods
            // above.
            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Validates that value is not null and not empty.</summary>
        [AssertionMethod, StringFormatMethod("messageFormat")]
        public static void IsNotNullOrEmpty([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Validates that value is not null and consists of non-whitespace symbols.</summary>
        [AssertionMethod, StringFormatMethod("messageFormat")]
        public static void IsNotNullOrWhiteSpace([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            if (!value.IsNullOrWhiteSpace())
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Validates that passed value is false. Used to validate methods invariants.</summary>
        [StringFormatMethod("messageFormat")]
        public static void IsFalse(bool value, [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // IsFalse and IsTrue stay active in release builds, unlike Assert.IsFalse and
            // Assert.IsTrue, which DEBUG removes along with their argument expressions.
            if (!value)
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        /// <summary>Validates that passed value is true. Used to validate methods invariants.</summary>
        [StringFormatMethod("messageFormat")]
        public static void IsTrue(bool value, [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            if (value)
            {
                return;
            }

            ThrowException(messageFormat, messageArguments);
        }

        #endregion

        #region Methods

        private static void ThrowException([NotNull] string messageFormat, [CanBeNull] object[] messageArguments)
        {
            // Formatting uses the invariant culture, so numbers and dates in messages are the same
            // on every machine. Mismatched placeholders throw FormatException before the intended
            // exception.
            string message = string.Format(CultureInfo.InvariantCulture, messageFormat, messageArguments);

            throw new InvalidOperationException(message);
        }

        #endregion
    }
}
