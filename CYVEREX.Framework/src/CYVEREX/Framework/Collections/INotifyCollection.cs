/*
 * A read-only collection that can be counted and indexed and raises CollectionChanged with typed
 * arguments. It offers no members that change its contents.
 */
namespace CYVEREX.Framework.Collections
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    #endregion
    
    public interface INotifyCollection<TItem> : IEnumerable<TItem>
    {
        #region Public Events

        event EventHandler<NotifyCollectionChangedEventArgs<TItem>> CollectionChanged;

        #endregion

        #region Public Properties
       
        int Count { get; }

        TItem this[int index] { get; }

        #endregion
    }
}
