/*
 * Read-only view over an ObservableCollection. Every member forwards to the wrapped store, so
 * reads show the store's current contents and change subscriptions go onto the store's own event.
 * The constructor is internal, so only code in the same assembly can create a view, and it is the
 * code holding the store that makes changes.
 */
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Collections
{
    [UsedImplicitly( ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers )]
    public sealed class ReadOnlyObservableCollection<TItem> : System.Collections.Generic.IEnumerable<TItem>, INotifyCollection<TItem>, System.Collections.IEnumerable
    {
        private readonly ObservableCollection<TItem> items;

        internal ReadOnlyObservableCollection( [NotNull] ObservableCollection<TItem> dataStore )
        {
            items = dataStore;
        }

        /// <summary>
        /// Handlers are added to and removed from the store's event itself. The sender they receive
        /// is whatever the store passes when it raises the event.
        /// </summary>
        public event System.EventHandler<NotifyCollectionChangedEventArgs<TItem>> CollectionChanged
        {
            add
            {
                items.CollectionChanged += value;
            }
            remove
            {
                items.CollectionChanged -= value;
            }
        }

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public TItem this[int index]
        {
            get
            {
                return items[index];
            }
        }

        public bool Contains( TItem item )
        {
            return items.Contains( item );
        }

        public void CopyTo( [NotNull] TItem[] array, int index )
        {
            items.CopyTo( array, index );
        }

        System.Collections.Generic.IEnumerator<TItem> System.Collections.Generic.IEnumerable<TItem>.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>
        /// The public overload returns the List enumerator struct, so a foreach over this type
        /// needs no boxing. The explicit interface versions below return the same enumerator boxed.
        /// </summary>
        public System.Collections.Generic.List<TItem>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void ForEach( [NotNull] System.Action<TItem> action )
        {
            items.ForEach( action );
        }

        public int IndexOf( TItem item )
        {
            return items.IndexOf( item );
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
