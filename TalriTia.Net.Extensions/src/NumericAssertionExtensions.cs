using System.Diagnostics;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
// ReSharper disable CheckNamespace

namespace TalriTia.Net.Extensions
{
    /// <summary>
    /// Contains a set of assertion extensions for comparing a numeric with some other value.
    /// </summary>
    [UsedImplicitlyAttribute(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	[DebuggerNonUserCode]
	[DebuggerStepThrough]
	public static class NumericAssertionExtensions
    {
        #region Greater Than Zero/Greater

        /// <summary>
        /// Asserts that the value is greater than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterThanZero(this int value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterThanZero(this float value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterThanZero(this double value, [NotNull] string messageFormat,
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterThanZero(this decimal value, [NotNull] string messageFormat,
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterThanZero(this uint value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualToZero(this int value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualToZero(this float value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualToZero(this double value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is greater than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualToZero(this decimal value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= 0, messageFormat, messageArguments); }

        #endregion

        #region Less Than Zero/Less

        /// <summary>
        /// Asserts that the value is less than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThanZero(this int value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThanZero(this float value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThanZero(this double value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThanZero(this decimal value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualToZero(this int value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualToZero(this float value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualToZero(this double value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= 0, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the value is less than or equal to zero.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualToZero(this decimal value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= 0, messageFormat, messageArguments); }

        #endregion

        #region Compare

        /// <summary>
        /// Asserts that this value is greater than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreater(this int value, int valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreater(this float value, float valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreater(this double value, double valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreater(this decimal value, decimal valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreater(this uint value, uint valueToCompareWith, [NotNull] string messageFormat,
			[CanBeNull] params object[] messageArguments) { Assert.IsTrue(value > valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThan(this int value, int valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThan(this float value, float valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThan(this double value, double valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThan(this decimal value, decimal valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessThan(this uint value, uint valueToCompareWith, [NotNull] string messageFormat,
			[CanBeNull] params object[] messageArguments) { Assert.IsTrue(value < valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualTo(this int value, int valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualTo(this float value, float valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualTo(this double value, double valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsLessOrEqualTo(this decimal value, decimal valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is less than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
        [Conditional("DEBUG")]
        public static void AssertIsLessOrEqualTo(this uint value, uint valueToCompareWith,
            [NotNull] string messageFormat, [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value <= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualTo(this int value, int valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualTo(this float value, float valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualTo(this double value, double valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualTo(this decimal value, decimal valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is greater than or equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
        [StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsGreaterOrEqualTo(this uint value, uint valueToCompareWith,
			[NotNull] string messageFormat, [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value >= valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreEqual(this int value, int valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value == valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreEqual(this float value, float valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value == valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreEqual(this double value, double valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value == valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreEqual(this decimal value, decimal valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value == valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreEqual(this uint value, uint valueToCompareWith,
			[NotNull] string messageFormat, [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value == valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is NOT equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreNotEqual(this int value, int valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value != valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is NOT equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreNotEqual(this float value, float valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value != valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is NOT equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreNotEqual(this double value, double valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value != valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is NOT equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreNotEqual(this decimal value, decimal valueToCompareWith, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value != valueToCompareWith, messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is NOT equal to another.
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="valueToCompareWith">The value to compare with.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertAreNotEqual(this uint value, uint valueToCompareWith,
			[NotNull] string messageFormat, [CanBeNull] params object[] messageArguments) { Assert.IsTrue(value != valueToCompareWith, messageFormat, messageArguments); }

        #endregion

        #region Is NaN?
        /// <summary>
        /// Asserts that the specified value is NaN ("not a number").
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsNaN(this float value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(float.IsNaN(value), messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that the specified value is NaN ("not a number").
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsNaN(this double value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(double.IsNaN(value), messageFormat, messageArguments); }

        #endregion

        #region Is not NaN?
        /// <summary>
        /// Asserts that this value is NOT NaN ("not a number").
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsNotNaN(this float value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(!float.IsNaN(value), messageFormat, messageArguments); }

        /// <summary>
        /// Asserts that this value is NOT NaN ("not a number").
        /// </summary>
        /// <param name="value">The value to assert.</param>
        /// <param name="messageFormat">The message to display if the assertion fails.</param>
        /// <param name="messageArguments">Optional message arguments to display if the assertion fails.</param>
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsNotNaN(this double value, [NotNull] string messageFormat, 
            [CanBeNull] params object[] messageArguments) { Assert.IsTrue(!double.IsNaN(value), messageFormat, messageArguments); }

        #endregion
    }
}
