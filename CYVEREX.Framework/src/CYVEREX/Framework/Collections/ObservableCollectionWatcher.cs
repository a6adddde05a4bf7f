namespace CYVEREX.Framework.Collections;

using System.Collections.Generic;
using TalriTia.Net.Annotations;

/// <summary>
/// Represents extensible base class for reacting to items added to or removed from a CYVEREX.Framework.Collections.ObservableCollection&lt;TItem&gt;.
/// </summary>
public abstract class ObservableCollectionWatcher<TItem>
{
	/// <summary>
	/// Initializes a new instance that watches the given collection.
	/// </summary>
	/// <param name="collection">The collection to watch.</param>
	protected ObservableCollectionWatcher([NotNull] INotifyCollection<TItem> collection)
	{
		collection.CollectionChanged += ProcessChange;
	}

	private void ProcessChange([NotNull] object sender, [NotNull] NotifyCollectionChangedEventArgs<TItem> e)
	{
		IList<TItem> oldItems = e.OldItems;
		IList<TItem> newItems = e.NewItems;
		int newStartingIndex = e.NewStartingIndex;
		int oldStartingIndex = e.OldStartingIndex;

		// Move and any other action are ignored.
		switch (e.Action)
		{
			case NotifyCollectionChangedAction.Add:
			{
				ProcessAdd(newItems, newStartingIndex);

				break;
			}

			case NotifyCollectionChangedAction.Remove:
			{
				ProcessRemove(oldItems, oldStartingIndex);

				break;
			}

			case NotifyCollectionChangedAction.Replace:
			{
				// For a replace, the removal is reported before the addition.
				ProcessRemove(oldItems, oldStartingIndex);
				ProcessAdd(newItems, newStartingIndex);

				break;
			}
		}
	}

	private void ProcessAdd([NotNull] IList<TItem> items, int newStartingIndex)
	{
		// Each item gets the next index after the previous one. With a start of 4 and two items,
		// the indexes are 4 and 5.
		for (int i = 0; i < items.Count; i++)
		{
			OnItemAdded(items[i], newStartingIndex);
			newStartingIndex++;
		}
	}

	private void ProcessRemove([NotNull] IList<TItem> items, int oldStartingIndex)
	{
		// Indexes run consecutively from oldStartingIndex, just as in ProcessAdd.
		for (int i = 0; i < items.Count; i++)
		{
			OnItemRemoved(items[i], oldStartingIndex);
			oldStartingIndex++;
		}
	}

	/// <summary>
	/// Represents a method that will be performed when an element is added to the collection.
	/// </summary>
	/// <param name="newItem">The newly added element to the CYVEREX.Framework.Collections.ObservableCollection&lt;TItem&gt;.</param>
	/// <param name="index">Index at which the CYVEREX.Framework.Collections.ObservableCollection&lt;TItem&gt; was changed.</param>
	protected abstract void OnItemAdded(TItem newItem, int index);

	/// <summary>
	/// Represents a method that will be performed when an element is removed from the collection.
	/// </summary>
	/// <param name="removedItem">The removed element from the CYVEREX.Framework.Collections.ObservableCollection&lt;TItem&gt;.</param>
	/// <param name="index">Index at which the CYVEREX.Framework.Collections.ObservableCollection&lt;TItem&gt; was changed.</param>
	protected abstract void OnItemRemoved(TItem removedItem, int index);
}
