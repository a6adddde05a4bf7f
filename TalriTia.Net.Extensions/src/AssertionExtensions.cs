/*
 * Exposes debug-only guard checks as extension methods on object, string and bool, so a check
 * reads as argument.AssertArgumentNotNull("argument") at the call site. Each method hands its
 * arguments unchanged to the matching method of Assert and adds no logic of its own. Because every
 * method carries Conditional("DEBUG"), the compiler drops each call from any caller built without
 * the DEBUG symbol, and the argument expressions are not evaluated either. These checks therefore
 * cannot guard anything in release builds.
 */
namespace TalriTia.Net.Extensions
{
	using System.Diagnostics;
	using Annotations;
	using TalriTia.Net.Diagnostics;

	/// <summary>
	/// DebuggerStepThrough and DebuggerNonUserCode make the debugger step over these one-line
	/// forwarding frames instead of stopping in them.
	/// </summary>
	[DebuggerStepThrough]
	[DebuggerNonUserCode]
	[UsedImplicitly(ImplicitUseKindFlags.Assign | ImplicitUseKindFlags.Access | ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
	public static class AssertionExtensions
	{
		#region Methods

		/// <summary>
		/// AssertionMethod with AssertionCondition IS_NOT_NULL lets static analysis treat argument
		/// as non-null after this call, and it does so even in builds where the call itself is
		/// removed.
		/// </summary>
		[Conditional("DEBUG")]
		[AssertionMethod]
		public static void AssertArgumentNotNull ([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this object argument,
			[InvokerParameterName]
			[NotNull]
			string argumentName)
		{
			Assert.ArgumentNotNull (argument, argumentName);
		}

		/// <summary>
		/// Message-less argument form: only the parameter name is passed on, and
		/// InvokerParameterName lets tooling check that name against the caller's own parameters.
		/// </summary>
		[AssertionMethod]
		[Conditional("DEBUG")]
		public static void AssertArgumentNotNullOrEmpty ([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this string value,
			[InvokerParameterName]
			[NotNull]
			string argumentName)
		{
			Assert.ArgumentNotNullOrEmpty (value, argumentName);
		}

		[AssertionMethod]
		[Conditional("DEBUG")]
		public static void AssertArgumentNotNullOrWhiteSpace ([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this string value,
			[InvokerParameterName]
			[NotNull]
			string argumentName)
		{
			Assert.ArgumentNotNullOrWhiteSpace (value, argumentName);
		}

		/// <summary>
		/// Takes a composite format string plus arguments, as StringFormatMethod marks for tooling;
		/// both are handed to Assert.IsFalse as they are.
		/// </summary>
		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		[AssertionMethod]
		public static void AssertIsFalse ([AssertionCondition(AssertionConditionType.IS_FALSE)] this bool condition,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsFalse (condition, messageFormat, messageArguments);
		}

		[AssertionMethod]
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsNotNull ([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this object value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsNotNull (value, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		[AssertionMethod]
		public static void AssertIsNotNullOrEmpty ([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this string value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsNotNullOrEmpty (value, messageFormat, messageArguments);
		}

		[AssertionMethod]
		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		public static void AssertIsNotNullOrWhiteSpace ([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] this string value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsNotNullOrWhiteSpace (value, messageFormat, messageArguments);
		}

		/// <summary>
		/// Unlike the not-null checks, value is marked CanBeNull here because null is the expected
		/// passing case.
		/// </summary>
		[Conditional("DEBUG")]
		[AssertionMethod]
		[StringFormatMethod("messageFormat")]
		public static void AssertIsNull ([CanBeNull]
			[AssertionCondition(AssertionConditionType.IS_NULL)] this object value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsNull (value, messageFormat, messageArguments);
		}

		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		[AssertionMethod]
		public static void AssertIsNullOrEmpty ([CanBeNull]
			this string value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsNullOrEmpty (value, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[AssertionMethod]
		[StringFormatMethod("messageFormat")]
		public static void AssertIsNullOrWhiteSpace ([CanBeNull]
			this string value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsNullOrWhiteSpace (value, messageFormat, messageArguments);
		}

		/// <summary>
		/// type must be a System.Type such as typeof(string); the test itself, including how
		/// derived types are treated, is decided by Assert.IsOfType.
		/// </summary>
		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertIsOfType (this object instance,
			[NotNull]
			System.Type type,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsOfType (instance, type, messageFormat, messageArguments);
		}

		[StringFormatMethod("messageFormat")]
		[Conditional("DEBUG")]
		[AssertionMethod]
		public static void AssertIsTrue ([AssertionCondition(AssertionConditionType.IS_TRUE)] this bool condition,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			Assert.IsTrue (condition, messageFormat, messageArguments);
		}

		#endregion
	}
}
