namespace CYVEREX.Framework.Collections;

using System.Collections;
using System.Linq;
using TalriTia.Net.Annotations;

/// <summary>
/// Defines extension methods for CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; class.
/// </summary>
public static class ObservableCollectionExtension
{
	/// <summary>
	/// Creates a CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; from an IEnumerable&lt;T&gt;.
	/// </summary>
	/// <param name="source">The System.Collections.IEnumerable to create a CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; from.</param>
	/// <typeparam name="TElement">The type of the elements of source.</typeparam>
	/// <returns>A CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; that contains elements from the input sequence.</returns>
	/// <exception cref="ArgumentNullException">source is null.</exception>
	[NotNull]
	public static ObservableCollection<TElement> ToObservableCollection<TElement>([NotNull] this IEnumerable source)
	=> new(source.OfType<TElement>());
}
