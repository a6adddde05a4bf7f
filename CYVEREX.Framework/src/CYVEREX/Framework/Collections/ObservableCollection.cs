namespace CYVEREX.Framework.Collections;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

/// <summary>
/// Represents a dynamic data collection that provides notifications when items get added, removed, or when the whole list is refreshed.
/// </summary>
/// <typeparam name="T">Collection item type.</typeparam>
[DebuggerStepThrough]
[UsedImplicitly(ImplicitUseKindFlags.Access|ImplicitUseKindFlags.Assign|ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.Members|ImplicitUseTargetFlags.WithMembers)]
public class ObservableCollection<T> : IEnumerable<T>, IList<T>, ICollection<T>, INotifyCollection<T>, IEnumerable, IDisposable
{
	/// <summary>
	/// Changes made directly through Items raise no CollectionChanged event.
	/// </summary>
	private readonly List<T> _items;
	private readonly NestingScope _monitor;
	/// <summary>
	/// Scratch buffer for Remove(ICollection). It is emptied after each event, and the args hold
	/// their own copy of its contents.
	/// </summary>
	private readonly List<T> _removedItems;
	private bool _disposed;
	private ReadOnlyObservableCollection<T> _readOnlyCollection;

	/// <summary>
	/// Initializes a new empty instance of the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; class.
	/// </summary>
	public ObservableCollection()
		: this(null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; class that contains elements copied from the specified collection.
	/// </summary>
	/// <param name="list">
	/// The collection from which the elements are copied.
	/// -or-
	/// <see langword="null"/> to create an empty collection.
	/// </param>
	public ObservableCollection([CanBeNull] IEnumerable<T> list)
	{
		_removedItems = new();
		_monitor = new();
		_items = new();

		// Passing null gives an empty collection. Otherwise the source items are copied, so the
		// source is not observed afterwards.
		if (list == null)
		{
			return;
		}

		foreach (T value in list)
		{
			_items.Add(value);
		}
	}

	/// <summary>
	/// Occurs when collection changes.
	/// </summary>
	public event EventHandler<NotifyCollectionChangedEventArgs<T>>? CollectionChanged;

	/// <summary>
	/// Gets the number of elements contained in the collection.
	/// </summary>
	public int Count => Items.Count;

	/// <summary>
	/// Gets a value indicating whether the collection is read-only.
	/// </summary>
	public bool IsReadOnly => false;

	/// <summary>
	/// Gets a CYVEREX.Framework.Collections.ReadOnlyObservableCollection&lt;T&gt; that wraps over current instance and prevents modification to the collection.
	/// </summary>
	[NotNull]
	public ReadOnlyObservableCollection<T> ReadOnlyCollection
	=> _readOnlyCollection ??= new(this);

	/// <summary>
	/// Gets the underlying list of elements.
	/// </summary>
	[NotNull]
	[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification="As designed.")]
	protected internal List<T> Items => _items;

	/// <summary>
	/// Gets or sets element at the specified index.
	/// </summary>
	/// <param name="index">Element index.</param>
	/// <returns>Element at the specified index.</returns>
	/// <exception cref="ArgumentOutOfRangeException">Index was out of range.</exception>
	public T this[int index]
	{
		get => Items[index];
		set => SetItem(index, value);
	}

	/// <summary>
	/// Releases the resources used by the current instance of the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; class.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Adds element at the end of the collection.
	/// </summary>
	/// <param name="item">Element to be added.</param>
	public void Add(T item)
	{
		// The item goes in at the current Count, so the event index is the old count. For example,
		// adding to 3 items reports index 3.
		int count = _items.Count;
		Insert(count, item);
	}

	/// <summary>
	/// Adds elements at the end of the collection.
	/// </summary>
	/// <param name="items">Elements to be added.</param>
	public void AddRange([NotNull] ICollection<T> items)
	{
		// An empty range raises no event.
		if (items.Count == 0)
		{
			return;
		}

		_items.AddRange(items);
		// One Add event covers the whole range, with NewStartingIndex set to -1.
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateFromItems(NotifyCollectionChangedAction.Add, items));
	}

	/// <summary>
	/// Clears the whole collection.
	/// </summary>
	public virtual void Clear()
	{
		if (Count == 0)
		{
			return;
		}

		// The event is raised before the items are removed, so handlers still see the full
		// collection. The args take their own copy of the items.
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateFromItems(NotifyCollectionChangedAction.Remove, _items));
		_items.Clear();
	}

	/// <summary>
	/// Determines whether the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; contains any element.
	/// </summary>
	/// <param name="item">Element which is to be checked in whole list.</param>
	/// <returns><see langword="true"/> if item was found in the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;; otherwise, <see langword="false"/>.</returns>
	public bool Contains(T item)
	{
		return Items.Contains(item);
	}

	/// <summary>
	/// Copies elements of the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; to the specified array starting from the specified target index.
	/// </summary>
	/// <param name="array">The one-dimensional System.Array that is the destination of the System.Collections.Generic.List`1.</param>
	/// <param name="arrayIndex">Zero-based index in array at which copying begins.</param>
	/// <exception cref="ArgumentNullException">array is <see langword="null"/>.</exception>
	/// <exception cref="ArgumentException">
	/// <para><paramref name="array"/> is multidimensional.</para>
	/// -or-
	/// <para>The number of elements in the source CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; is greater than the available space from arrayIndex to the end of the destination array.</para>
	/// -or-
	/// <para>Type T cannot be cast automatically to the type of the destination array.</para>
	/// </exception>
	public void CopyTo([NotNull] T[] array, int arrayIndex)
	{
		Items.CopyTo(array, arrayIndex);
	}

	/// <summary>
	/// Returns an enumerator that iterates through the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.
	/// </summary>
	/// <returns>A System.Collections.Generic.List&lt;T&gt;.Enumerator for the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.</returns>
	public List<T>.Enumerator GetEnumerator()
	{
		return Items.GetEnumerator();
	}

	/// <summary>
	/// Returns the zero-based index of the first occurrence of a value in the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.
	/// </summary>
	/// <param name="item">Element which is to be searched in whole list.</param>
	/// <returns>-1 if item was not found in the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;; otherwise a zero-based index of the first occurrence of a value in the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.</returns>
	public int IndexOf(T item)
	{
		return Items.IndexOf(item);
	}

	/// <summary>
	/// Inserts an element into the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; at the specified index.
	/// </summary>
	/// <param name="index">Index to insert the specified item into.</param>
	/// <param name="item">Element which is to be inserted at the specified index.</param>
	/// <exception cref="ArgumentOutOfRangeException">index was out of range.</exception>
	public virtual void Insert(int index, T item)
	{
		_items.Insert(index, item);
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateSingleItem(NotifyCollectionChangedAction.Add, item, index));
	}

	/// <summary>
	/// Moves item at the specified oldIndex to the specified newIndex.
	/// </summary>
	/// <param name="oldIndex">Index of the item which is to be moved.</param>
	/// <param name="newIndex">Index at which the item is to be moved.</param>
	/// <exception cref="ArgumentOutOfRangeException">oldIndex or newIndex was out of range.</exception>
	public void Move(int oldIndex, int newIndex)
	{
		MoveItem(oldIndex, newIndex);
	}

	/// <summary>
	/// Removes the specified element from the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.
	/// </summary>
	/// <param name="item">Element which is to be removed from the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.</param>
	/// <returns>True if element was successfully removed from the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; else false.</returns>
	public bool Remove(T item)
	{
		// Only the first equal element is removed.
		int index = _items.IndexOf(item);

		if (index < 0)
		{
			return false;
		}

		RemoveAt(index);

		return true;
	}

	/// <summary>
	/// Removes provided elements from the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.
	/// </summary>
	/// <param name="items">Elements which is to be removed from the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.</param>
	/// <returns>True if removed successfully else false.</returns>
	public bool Remove([NotNull] ICollection<T> items)
	{
		// An empty input returns false and raises no event.
		if (items.Count == 0)
		{
			return false;
		}

		bool success = true;

		// Each entry removes one occurrence, so an item listed twice removes two equal elements.
		// The result is false if any entry is not found, but every entry that is found is still
		// removed.
		foreach (T item in items)
		{
			if (_items.Remove(item))
			{
				_removedItems.Add(item);
			}
			else
			{
				success = false;
			}
		}

		// One Remove event lists only the items actually removed, with OldStartingIndex set to -1.
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateFromItems(NotifyCollectionChangedAction.Remove, _removedItems));
		_removedItems.Clear();

		return success;
	}

	/// <summary>
	/// Removes element at the specified index.
	/// </summary>
	/// <param name="index">Element index.</param>
	/// <exception cref="ArgumentOutOfRangeException">Index was out of range.</exception>
	public virtual void RemoveAt(int index)
	{
		// The item is read before removal so the event can carry it. This indexer read also throws
		// for a bad index before anything changes.
		T item = this[index];
		_items.RemoveAt(index);
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateSingleItem(NotifyCollectionChangedAction.Remove, item, index));
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Performs the specified action on each element of the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.
	/// </summary>
	/// <param name="action">
	/// The System.Action&lt;T&gt; delegate to perform on each element of the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt;.
	/// </param>
	/// <exception cref="ArgumentNullException">action is null.</exception>
	public void ForEach([NotNull] Action<T> action)
	{
		_items.ForEach(action);
	}

	/// <summary>
	/// Releases the unmanaged resources used by the CYVEREX.Framework.Collections.ObservableCollection&lt;T&gt; and optionally releases the managed resources.
	/// </summary>
	/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
	protected virtual void Dispose(bool disposing)
	{
		if (_disposed)
		{
			return;
		}

		if (!disposing)
		{
			return;
		}

		// Items are cleared without raising an event, and all subscribers are dropped. A second
		// call does nothing. A call with false leaves _disposed unset.
		_items.Clear();
		CollectionChanged = null;
		_disposed = true;
	}

	/// <summary>
	/// Checks for reentrant attempts to change this collection.
	/// </summary>
	[Conditional("DEBUG")]
	protected void CheckReentrancy()
	{
		if (!_monitor.IsBusy())
		{
			return;
		}

		if (CollectionChanged == null)
		{
			return;
		}

		// This only reads the handler count and has no effect on the change.
		_ = CollectionChanged.GetInvocationList().Length;
	}

	/// <summary>
	/// Moves item at the specified oldIndex to the specified newIndex.
	/// </summary>
	/// <param name="oldIndex">Index of the element that is to be moved.</param>
	/// <param name="newIndex">Index at which the item is to be moved.</param>
	/// <exception cref="ArgumentOutOfRangeException">oldIndex or newIndex was out of range.</exception>
	protected void MoveItem(int oldIndex, int newIndex)
	{
		// newIndex is applied after the removal. Moving 0 to 2 in [a,b,c] gives [b,c] and then
		// [b,c,a].
		T item = this[oldIndex];
		// Listeners receive a single Move event for a single move.
		_items.RemoveAt(oldIndex);
		_items.Insert(newIndex, item);
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateMove(item, newIndex, oldIndex));
	}

	/// <summary>
	/// Sets value at the specified index.
	/// </summary>
	/// <param name="index">Element index.</param>
	/// <param name="item">Value to set at the specified index.</param>
	/// <exception cref="ArgumentOutOfRangeException">When index was out of range.</exception>
	protected virtual void SetItem(int index, T item)
	{
		// The previous value is captured so the Replace event can report it as the old item.
		T originalItem = this[index];
		_items[index] = item;
		OnCollectionChanged(NotifyCollectionChangedEventArgs<T>.CreateReplace(item, originalItem, index));
	}

	private void OnCollectionChanged([NotNull] NotifyCollectionChangedEventArgs<T> e)
	{
		// With no subscribers, the args built by the caller are not pushed back to the pool.
		if (CollectionChanged == null)
		{
			return;
		}

		// The monitor is entered before handlers run, so IsBusy is true during nested changes made
		// from a handler. The using block disposes it afterwards, even if a handler throws.
		_monitor.Enter();

		using (_monitor)
		{
			CollectionChanged(this, e);
			// Recycle runs only after every handler returns. If a handler throws, the args are not
			// returned to the pool.
			e.Recycle();
		}
	}
}
