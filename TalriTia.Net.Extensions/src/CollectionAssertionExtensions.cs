/*
 * Wraps the CollectionAssert checks as debug-only extension methods on IEnumerable<T> and
 * IDictionary<TKey, TValue>, each forwarding its arguments unchanged. Conditional("DEBUG") removes
 * every call, together with the evaluation of its arguments, from callers compiled without DEBUG.
 * In such builds a collection expression or predicate written at the call site is not run at all.
 * Arguments therefore should carry no side effects the program depends on, such as advancing an
 * enumerator.
 */
namespace TalriTia.Net.Extensions
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using Annotations;
	using TalriTia.Net.Diagnostics;

	[DebuggerNonUserCode]
	[DebuggerStepThrough]
	[UsedImplicitly(ImplicitUseKindFlags.Assign | ImplicitUseKindFlags.Access | ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
	public static class CollectionAssertionExtensions
	{
		#region Methods

		/// <summary>
		/// Declared without this, so unlike the other methods it is called as
		/// CollectionAssertionExtensions.AllElementsAreUnique(collection, ...) rather than on the
		/// collection.
		/// </summary>
		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AllElementsAreUnique<T> ([NotNull]
			IEnumerable<T> collection,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.AllElementsAreUnique (collection, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertContains<T> ([NotNull]
			this IEnumerable<T> collection,
			[NotNull]
			T item,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.Contains (collection, item, messageFormat, messageArguments);
		}

		/// <summary>
		/// Predicate overload: the Func&lt;T, bool&gt; is handed on to CollectionAssert.Contains,
		/// which decides how it is applied to the elements.
		/// </summary>
		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertContains<T> ([NotNull]
			this IEnumerable<T> collection,
			[NotNull]
			System.Func<T, bool> predicate,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.Contains (collection, predicate, messageFormat, messageArguments);
		}

		/// <summary>
		/// Accepts the dictionary interface, so Dictionary, SortedDictionary and any other
		/// IDictionary implementation can be checked; the key is forwarded as it is.
		/// </summary>
		[Conditional("DEBUG")]
		[StringFormatMethod("detailMessageFormat")]
		public static void AssertContainsKey<TKey, TValue> ([NotNull]
			this IDictionary<TKey, TValue> dictionary,
			[NotNull]
			TKey key,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.ContainsKey (dictionary, key, messageFormat, messageArguments);
		}

		/// <summary>
		/// The sequence is passed on unenumerated; whether the check enumerates it, and how often,
		/// rests with CollectionAssert.IsEmpty, which matters for lazy or single-pass sequences.
		/// </summary>
		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertIsEmpty<T> ([NotNull]
			this IEnumerable<T> collection,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.IsEmpty (collection, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertIsNotEmpty<T> ([NotNull]
			this IEnumerable<T> collection,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.IsNotEmpty (collection, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertNotContains<T> ([NotNull]
			this IEnumerable<T> collection,
			[NotNull]
			T item,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.NotContains (collection, item, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[StringFormatMethod("messageFormat")]
		public static void AssertNotContains<T> ([NotNull]
			this IEnumerable<T> collection,
			[NotNull]
			System.Func<T, bool> predicate,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.NotContains (collection, predicate, messageFormat, messageArguments);
		}

		/// <summary>
		/// Overload taking both key and value; it forwards to the key-and-value
		/// CollectionAssert.NotContains, separate from the key-only AssertNotContainsKey below.
		/// </summary>
		[StringFormatMethod("detailMessageFormat")]
		[Conditional("DEBUG")]
		public static void AssertNotContains<TKey, TValue> ([NotNull]
			this IDictionary<TKey, TValue> dictionary,
			[NotNull]
			TKey key,
			[NotNull]
			TValue value,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.NotContains (dictionary, key, value, messageFormat, messageArguments);
		}

		[Conditional("DEBUG")]
		[StringFormatMethod("detailMessageFormat")]
		public static void AssertNotContainsKey<TKey, TValue> ([NotNull]
			this IDictionary<TKey, TValue> dictionary,
			[NotNull]
			TKey key,
			[NotNull]
			string messageFormat,
			[CanBeNull]
			params object[] messageArguments)
		{
			CollectionAssert.NotContainsKey (dictionary, key, messageFormat, messageArguments);
		}

		#endregion
	}
}
