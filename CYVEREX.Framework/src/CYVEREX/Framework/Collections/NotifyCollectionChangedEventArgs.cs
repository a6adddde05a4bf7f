/*
 * Builds pooled change notifications for a collection, filling reusable item lists and starting
 * indexes for Add, Remove, Replace and Move. Each static Create method takes an instance from a
 * per-item-type pool, resets both indexes to -1, and routes items through InitializeAction into
 * the new side, the old side or both. ObservableCollection raises these args and calls Recycle
 * after its handlers return, so an instance and its lists are cleared and reused. Handlers should
 * copy anything they need to keep.
 */
namespace CYVEREX.Framework.Collections;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using TalriTia.Net.Annotations;

/// <summary>
/// Represents the changes made to a collection, passed to the CollectionChanged event.
/// </summary>
/// <typeparam name="TItem">Collection item type.</typeparam>
[DebuggerStepThrough]
[UsedImplicitly(ImplicitUseKindFlags.Access|ImplicitUseKindFlags.Assign|ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.Members|ImplicitUseTargetFlags.WithMembers)]
public sealed class NotifyCollectionChangedEventArgs<TItem> : EventArgs
{
    /// <summary>
    /// A static field of a generic class, so each closed TItem type has its own pool; every access
    /// is locked because instances may be rented and returned from different threads.
    /// </summary>
    private static readonly Stack<NotifyCollectionChangedEventArgs<TItem>> Pool = new();

    private NotifyCollectionChangedAction _action;
    /// <summary>
    /// Readonly and reused across pooled lifetimes; Recycle clears it rather than replacing it, so
    /// callers must not hold the list after the event.
    /// </summary>
    [NotNull]
    private readonly List<TItem> _newItems = new();
    private int _newStartingIndex;
    [NotNull]
    private readonly List<TItem> _oldItems = new();
    private int _oldStartingIndex;

    /// <summary>
    /// Private so that instances come only from CreateInstance and the pool.
    /// </summary>
    private NotifyCollectionChangedEventArgs()
    {
    }

    /// <summary>
    /// Gets CYVEREX.Framework.Collections.NotifyCollectionChangedAction that was performed to the collection.
    /// </summary>
    public NotifyCollectionChangedAction Action => _action;

    private void SetAction(NotifyCollectionChangedAction action)
    {
        _action = action;
    }

    /// <summary>
    /// Gets List of items contained in new collection.
    /// </summary>
    [NotNull]
    public IList<TItem> NewItems => _newItems;

    /// <summary>
    /// Gets index at which the change has been performed.
    /// </summary>
    public int NewStartingIndex => _newStartingIndex;

    private void SetNewStartingIndex(int value)
    {
        _newStartingIndex = value;
    }

    /// <summary>
    /// Gets List of items contained in old collection.
    /// </summary>
    [NotNull]
    public IList<TItem> OldItems => _oldItems;

    /// <summary>
    /// Gets index at which the change has been performed.
    /// </summary>
    public int OldStartingIndex => _oldStartingIndex;

    private void SetOldStartingIndex(int value)
    {
        _oldStartingIndex = value;
    }

    /// <summary>
    /// Puts the whole collection on one side with no position: with Add, NewItems holds the items;
    /// with any other action, OldItems does. The unused index on each side stays -1.
    /// </summary>
    [NotNull]
    internal static NotifyCollectionChangedEventArgs<TItem> CreateFromItems(NotifyCollectionChangedAction action, [NotNull] ICollection<TItem> items)
    {
        NotifyCollectionChangedEventArgs<TItem> instance = CreateInstance();
        instance.SetNewStartingIndex(-1);
        instance.SetOldStartingIndex(-1);
        instance.InitializeAction(action, items, -1);
        return instance;
    }

    /// <summary>
    /// Example: CreateSingleItem(Remove, x, 3) gives OldItems [x] with OldStartingIndex 3, while
    /// NewItems stays empty and NewStartingIndex stays -1.
    /// </summary>
    [NotNull]
    internal static NotifyCollectionChangedEventArgs<TItem> CreateSingleItem(NotifyCollectionChangedAction action,
                                                                             TItem value,
                                                                             int index)
    {
        NotifyCollectionChangedEventArgs<TItem> instance = CreateInstance();
        instance.SetNewStartingIndex(-1);
        instance.SetOldStartingIndex(-1);
        instance.InitializeAction(action, new[] {value}, index);
        return instance;
    }

    /// <summary>
    /// The same one-element array fills both sides, so NewItems and OldItems each hold the moved
    /// item. Example: CreateMove(x, 5, 2) gives NewStartingIndex 5 and OldStartingIndex 2.
    /// </summary>
    [NotNull]
    internal static NotifyCollectionChangedEventArgs<TItem> CreateMove(TItem value,
                                                                       int newIndex,
                                                                       int oldIndex)
    {
        NotifyCollectionChangedEventArgs<TItem> instance = CreateInstance();
        instance.SetNewStartingIndex(-1);
        instance.SetOldStartingIndex(-1);
        TItem[] values = new[] {value};
        instance.InitializeAction(NotifyCollectionChangedAction.Move, values, values, newIndex, oldIndex);
        return instance;
    }

    /// <summary>
    /// Both indexes get the same position.
    /// </summary>
    [NotNull]
    internal static NotifyCollectionChangedEventArgs<TItem> CreateReplace(TItem newItem, TItem oldItem, int index)
    {
        NotifyCollectionChangedEventArgs<TItem> instance = CreateInstance();
        instance.SetNewStartingIndex(-1);
        instance.SetOldStartingIndex(-1);
        instance.InitializeAction(NotifyCollectionChangedAction.Replace, new[] {newItem}, new[] {oldItem}, index, index);
        return instance;
    }

    /// <summary>
    /// Like CreateSingleItem but on an existing instance, and with no position, so the filled index
    /// is -1.
    /// </summary>
    internal void InitializeSingleItem(NotifyCollectionChangedAction action, TItem item)
    {
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        InitializeAction(action, new[] {item}, -1);
    }

    /// <summary>
    /// Replaces one list with another without a position, so both indexes end at -1.
    /// </summary>
    internal void InitializeReplaceLists([NotNull] ICollection<TItem> newItems, [NotNull] ICollection<TItem> oldItems)
    {
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        InitializeAction(NotifyCollectionChangedAction.Replace, newItems, oldItems, -1, -1);
    }

    internal void InitializeCollection(NotifyCollectionChangedAction action, [NotNull] ICollection<TItem> items, int startingIndex)
    {
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        InitializeAction(action, items, startingIndex);
    }

    /// <summary>
    /// Clears both lists and resets the indexes before pushing. Action is left as it was, but every
    /// initialize path sets it again before use.
    /// </summary>
    internal void Recycle()
    {
        _newItems.Clear();
        _oldItems.Clear();
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        lock (Pool)
        {
            Pool.Push(this);
        }
    }

    /// <summary>
    /// Both lists are copied in, so later changes to the source lists do not alter these args.
    /// </summary>
    internal void Initialize(NotifyCollectionChangedAction action,
                             [NotNull] IList<TItem> newItems,
                             int newStartingIndex,
                             [NotNull] IList<TItem> oldItems,
                             int oldStartingIndex)
    {
        // AddRange appends, so this expects an instance whose lists are empty, either newly made
        // or returned by Recycle.
        SetAction(action);
        _newItems.AddRange(newItems);
        SetNewStartingIndex(newStartingIndex);
        _oldItems.AddRange(oldItems);
        SetOldStartingIndex(oldStartingIndex);
    }

    internal void InitializeReplaceItem(TItem newItem, TItem oldItem)
    {
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        InitializeAction(NotifyCollectionChangedAction.Replace, new[] {newItem}, new[] {oldItem}, -1, -1);
    }

    /// <summary>
    /// Both sides share one index, as in CreateReplace, for a range replaced in place.
    /// </summary>
    internal void InitializeReplaceRange([NotNull] ICollection<TItem> newItems, [NotNull] ICollection<TItem> oldItems, int index)
    {
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        InitializeAction(NotifyCollectionChangedAction.Replace, newItems, oldItems, index, index);
    }

    /// <summary>
    /// The single collection fills both sides, as in CreateMove.
    /// </summary>
    internal void InitializeMove([NotNull] ICollection<TItem> value, int newIndex, int oldIndex)
    {
        SetNewStartingIndex(-1);
        SetOldStartingIndex(-1);
        InitializeAction(NotifyCollectionChangedAction.Move, value, value, newIndex, oldIndex);
    }

    [NotNull]
    private static NotifyCollectionChangedEventArgs<TItem> CreateInstance()
    {
        lock (Pool)
        {
            // Makes a new instance only when the pool is empty; otherwise it reuses one already
            // cleared by Recycle.
            return Pool.Count == 0
                       ? new()
                       : Pool.Pop();
        }
    }

    private void InitializeNewItems(NotifyCollectionChangedAction action,
                                    [NotNull] IEnumerable<TItem> newItems,
                                    int newStartingIndex)
    {
        SetAction(action);
        _newItems.AddRange(newItems);
        SetNewStartingIndex(newStartingIndex);
    }

    /// <summary>
    /// Only Add counts as new items; Remove, Replace, Move and any other action send a single list
    /// to the old side.
    /// </summary>
    private void InitializeAction(NotifyCollectionChangedAction action, [NotNull] IEnumerable<TItem> items, int startingIndex)
    {
        if (action == NotifyCollectionChangedAction.Add)
        {
            InitializeNewItems(action, items, startingIndex);
            return;
        }

        InitializeOldItems(action, items, startingIndex);
    }

    /// <summary>
    /// Both helpers call SetAction with the same value, so the order of the two calls does not
    /// change Action.
    /// </summary>
    private void InitializeAction(NotifyCollectionChangedAction action,
                                  [NotNull] IEnumerable<TItem> newItems,
                                  [NotNull] IEnumerable<TItem> oldItems,
                                  int newStartingIndex,
                                  int oldStartingIndex)
    {
        InitializeNewItems(action, newItems, newStartingIndex);
        InitializeOldItems(action, oldItems, oldStartingIndex);
    }

    /// <summary>
    /// Pairs with InitializeNewItems. Together they are the only places that append to the lists.
    /// </summary>
    private void InitializeOldItems(NotifyCollectionChangedAction action,
                                    [NotNull] IEnumerable<TItem> oldItems,
                                    int oldStartingIndex)
    {
        SetAction(action);
        _oldItems.AddRange(oldItems);
        SetOldStartingIndex(oldStartingIndex);
    }
}
