#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;

using TalriTia.Net.Annotations;

#endregion

namespace TalriTia.Net.Diagnostics
{
    /// <summary>
    /// Class to debug assertions for development. <see cref="Assert"/> can check conditions in debug mode.
    /// Assertion methods don't use exceptions to indicate failure state.
    ///			
    /// The Assert class provides conditional Assert* methods for testing conditions you expect to be true.
    /// These are removed from release builds.
    /// 
    /// Assertions are especially useful for existing projects where code coverage is not complete and you
    /// can't always modify the original code.
    /// 
    /// By using Assertions liberally throughout your code, you can make your code easier to maintain, because any misconceptions
    /// you made or code changes you didn't know about can be automatically detected.
    /// 
    /// Do not use Assert* methods to validate input values from sources outside your own code. Such values
    /// must always be validated by regular code, which remains in the release build.
    /// 
    /// Also, do not use Assertions as a substitute for reporting failures to users or logging errors. Your code
    /// must do exception handling at appropriate levels, and give the user appropriate error messages.
    /// 
    /// Most shops remove the asserts from their release build, so never rely on Assertion methods to validate
    /// run-time conditions you expect to occur - they can be completely removed from your code. You can use the
    /// ValidateArgument methods for this purpose.
    /// 
    /// Well-timed assertions can make an enormous difference in the quality of your code, and the ability to diagnose
    /// errors in the field or in your own debug testing.
    /// 
    /// Read this article for more details: http://www.codeproject.com/dotnet/assertions_in_code.asp.
    /// This class is based on code samples from this article.
    /// </summary>
    [DebuggerStepThrough, DebuggerNonUserCode, 
    UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public static class Assert
    {
        #region Public methods

        /// <summary>
        /// Assert to check arguments for null. The method can be used to validate method parameters.
        /// </summary>
        /// <param name="argument">Argument to check.</param>
        /// <param name="argumentName">Argument name.</param>
        [Conditional("DEBUG"), AssertionMethod]
        public static void ArgumentNotNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] object argument,
                [InvokerParameterName, NotNull]string argumentName)
        {
            // The argument name becomes the single format argument, so "value" yields "value is
            // null."; braces in the name are never parsed because it is passed as an argument, not
            // as the format.
            IsNotNull(argument, "{0} is null.", argumentName);
        }

        /// <summary>
        /// Assert to check string type arguments for null or empty value. 
        /// The method can be used to validate method parameters.
        /// </summary>
        /// <param name="value">Parameter value to check.</param>
        /// <param name="argumentName">Parameter name.</param>
        [AssertionMethod, Conditional("DEBUG")]
        public static void ArgumentNotNullOrEmpty([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull, InvokerParameterName]string argumentName)
        {
            // The name is formatted into the text here; IsNotNullOrEmpty gets no message
            // arguments and so keeps the finished text as it is.
            string messageFormat = string.Format(
                CultureInfo.InvariantCulture, "{0} is null or empty.", argumentName);

            IsNotNullOrEmpty(value, messageFormat);
        }

        /// <summary>
        /// Assert to check string type arguments for null or white spaces. 
        /// The method can be used to validate method parameters.
        /// </summary>
        /// <param name="value">Parameter value to check.</param>
        /// <param name="argumentName">Parameter name.</param>
        [Conditional("DEBUG"), AssertionMethod]
        public static void ArgumentNotNullOrWhiteSpace([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
            [NotNull, InvokerParameterName] string argumentName)
        {
            // Formatted once here, as in ArgumentNotNullOrEmpty.
            string messageFormat = string.Format(
                CultureInfo.InvariantCulture, "{0} is null or whitespace.", argumentName);

            IsNotNullOrWhiteSpace(value, messageFormat);
        }

        /// <summary>
        /// This assertion checks whether a method is called within a static constructor and for type itself.
        /// Debug-specific attribute, will be removed in release builds.
        /// </summary>
        /// <param name="ownerType">Type where the static method is located.</param>
        [Conditional("DEBUG")]
        public static void CalledFromStaticContext([NotNull] Type ownerType)
        {
            // Filled by IsCalledFromStaticContext with the frame of the method that called
            // CalledFromStaticContext, which is used only to name that method in the message.
            StackFrame currentMethodFrame;
            bool isValid = IsCalledFromStaticContext(ownerType, out currentMethodFrame);

            // The message is built even when the check passes, because IsTrue takes an already
            // formatted string.
            string messageFormat = string.Format(CultureInfo.InvariantCulture,
                "Method {0} can be called only in static constructor and for type itself.", currentMethodFrame.GetMethod());

            IsTrue(isValid, messageFormat);
        }

        /// <summary>
        /// Returns true only when one of the static constructors of ownerType appears somewhere on
        /// the current call stack above the caller, at any depth. Frame 0 is this method, and frame
        /// 1 is the method asking the question.
        /// </summary>
        internal static bool IsCalledFromStaticContext(Type ownerType, out StackFrame methodFrame)
        {
            StackTrace stackTrace = new StackTrace();
            // Frame 1 is the direct caller of this method. When called from
            // CalledFromStaticContext, this is that method itself, not the user code above it.
            methodFrame = stackTrace.GetFrame(1);

            // Static constructors only: GetConstructors with BindingFlags.Static returns the type
            // initializer, and at most one exists. A type without one gives an empty list, so the
            // result is always false.
            List<MethodBase> constructors = ownerType.GetConstructors(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Cast<MethodBase>().ToList();

            bool result = false;
            // Scanning starts at 2 to skip this method and its direct caller. The first matching
            // frame ends the search. Inlined or optimized frames may be absent from the stack, so
            // a release build can report false.
            for (int i = 2; i < stackTrace.FrameCount; i++)
            {
                StackFrame currentMethodFrame = stackTrace.GetFrame(i);

                // List.Contains compares MethodBase instances by equality, so the frame's method
                // must be the same reflected constructor of this exact type. A base type's static
                // constructor does not match.
                if (constructors.Contains(currentMethodFrame.GetMethod()))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Throws an assertion which is simply an Assert(false) to force an assert.
        /// </summary>
        /// <param name="messageFormat">The message format.</param>
        /// <param name="messageArguments">The message arguments.</param>
        [Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void Fail([NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // Formatting happens before the assert, so a format string that does not match its
            // arguments throws FormatException instead of showing the dialog.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            // Debug.Assert(false) always reports, and in DEBUG builds it shows the assertion
            // dialog or writes to the listeners. Execution continues afterwards unless the user
            // aborts.
            Debug.Assert(false, detailMessage);
        }

        /// <summary>Asserts that given Boolean is false.</summary>
        [Conditional("DEBUG"), AssertionMethod, StringFormatMethod("messageFormat")]
        public static void IsFalse(
                [AssertionCondition(AssertionConditionType.IS_FALSE)] bool condition, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            // The text is formatted here; IsTrue receives it with no arguments and keeps it.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            IsTrue(!condition, detailMessage);
        }

        /// <summary>Asserts that given value is not null.</summary>
        [Conditional("DEBUG"), AssertionMethod, StringFormatMethod("messageFormat")]
        public static void IsNotNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] object value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // Eager formatting costs a String.Format even when value is non-null; this only
            // matters in DEBUG builds, since the call is removed otherwise.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            IsTrue(value != null, detailMessage);
        }

        /// <summary>Asserts that value given is not null or an empty string.</summary>
        [AssertionMethod, Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsNotNullOrEmpty([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            IsTrue(!string.IsNullOrEmpty(value), detailMessage);
        }

        /// <summary>Asserts that value given is not null or consist of whitespaces only.</summary>
        [AssertionMethod, Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsNotNullOrWhiteSpace([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            // IsNullOrWhiteSpace is the extension in AssertionHelper, so a null value returns true
            // there and is not dereferenced. An empty string also counts as whitespace.
            IsTrue(!value.IsNullOrWhiteSpace(), detailMessage);
        }

        /// <summary>Asserts that given value is null.</summary>
        [AssertionMethod, Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsNull([AssertionCondition(AssertionConditionType.IS_NULL), CanBeNull] object value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            IsTrue(value == null, detailMessage);
        }

        /// <summary>Assert that the provided string is null or empty.</summary>
        [AssertionMethod, Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsNullOrEmpty([CanBeNull] string value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            IsTrue(string.IsNullOrEmpty(value), detailMessage);
        }

        /// <summary>Asserts that value provided is null or consist of whitespaces only.</summary>
        [AssertionMethod, Conditional("DEBUG"), StringFormatMethod("messageFormat")]
        public static void IsNullOrWhiteSpace([CanBeNull] string value,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            // An empty string passes this check, since All over no characters is true.
            IsTrue(value.IsNullOrWhiteSpace(), detailMessage);
        }

        /// <summary>Asserts that <paramref name="instance" /> is of the type <paramref name="type" /> exactly.</summary>
        [Conditional("DEBUG"), StringFormatMethod("detailMessageFormat")]
        public static void IsOfType(object instance, [NotNull] Type type, [NotNull] string messageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            // IsOfType compares types exactly, so a derived type fails the check. A null instance
            // always fails, because it has no runtime type.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            if (instance == null)
            {
                Fail(detailMessage);
            }
            else
            {
                IsTrue(instance.GetType() == type, detailMessage);
            }
        }

        /// <summary>Asserts that given value is true.</summary>
        [Conditional("DEBUG"), AssertionMethod, StringFormatMethod("messageFormat")]
        public static void IsTrue([AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition,
                [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments)
        {
            // Returning before formatting avoids formatting work on success. Callers that
            // formatted earlier still pay that cost.
            if (condition)
            {
                return;
            }

            // When called from the other Assert methods, messageArguments is empty and
            // messageFormat is already formatted, so it is kept as it is.
            string detailMessage = AssertionHelper.GetDetailMessage(messageFormat, messageArguments);

            Fail(detailMessage);
        }

        /// <summary>
        /// Checks that identifier is valid. If text doesn't conform with rules of identifiers ('space', '.', '\' and '/' symbols)
        /// than assert will be raised.
        /// Usage: Assert.ValidIdentifier(text, "{0} is identifier.", text);
        /// </summary>
        /// <param name="identifier">Identifier to check.</param>
        /// <param name="detailMessageFormat">Detail assert message in the Format() format.</param>
        /// <param name="messageArguments">Format() arguments.</param>
        [Conditional("DEBUG"), StringFormatMethod("detailMessageFormat")]
        public static void ValidIdentifier([NotNull] string identifier, [NotNull] string detailMessageFormat,
                [CanBeNull] params object[] messageArguments)
        {
            string detailMessage = AssertionHelper.GetDetailMessage(detailMessageFormat, messageArguments);

            // Each forbidden character is checked separately, so "a b.c" raises two dialogs with
            // the same message. A null identifier throws NullReferenceException here.
            IsTrue(!identifier.Contains(" "), detailMessage);
            IsTrue(!identifier.Contains("."), detailMessage);
            IsTrue(!identifier.Contains("\\"), detailMessage);
            IsTrue(!identifier.Contains("/"), detailMessage);
        }

        #endregion
    }
}
