using System;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Collections
{
    /// <summary>
    /// Реализует частичную поддержку интерфейса обработки событий изменения коллекции через лямбда выражения.
    /// </summary>
    /// <typeparam name="TItem">Тип элемента в коллекции.</typeparam>
    [UsedImplicitly]
    public sealed class LambdaObservableCollectionWatcher<TItem> : ObservableCollectionWatcher<TItem>
    {
        /// <summary>
        /// Neither action is checked for null at construction. A null action fails with
        /// NullReferenceException only when the matching notification is handled.
        /// </summary>
        private readonly Action<TItem, Int32> addedItemAction;
        private readonly Action<TItem, Int32> removedItemAction;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LambdaObservableCollectionWatcher{TItem}"/>.
        /// </summary>
        /// <param name="collection">Коллекция для контроля.</param>
        /// <param name="addedItemAction">Действие при добавлении элемента.</param>
        /// <param name="removedItemAction">Действие при удалении элемента.</param>
        public LambdaObservableCollectionWatcher([NotNull] INotifyCollection<TItem> collection, [NotNull] Action<TItem, Int32> addedItemAction, [NotNull] Action<TItem, Int32> removedItemAction) :
            base(collection)
        {
            this.addedItemAction = addedItemAction;
            this.removedItemAction = removedItemAction;
        }

        /// <summary>
        /// Обрабатывает событие добавления элемента в коллекцию.
        /// </summary>
        /// <param name="newItem">Добавленный в коллекцию элемент.</param>
        /// <param name="index">Сквозной индекс предыдущего найденного элемента.</param>
        protected override void OnItemAdded(TItem newItem, Int32 index)
        {
            // Any exception thrown by the action propagates back into the base watcher code that
            // raised the notification.
            this.addedItemAction(newItem, index);
        }

        /// <summary>
        /// Обрабатывает событие удаления элемента из коллекции.
        /// </summary>
        /// <param name="removedItem">Удаленный из коллекции элемент.</param>
        /// <param name="index">Сквозной индекс предыдущего найденного элемента.</param>
        protected override void OnItemRemoved(TItem removedItem, Int32 index)
        {
            // The removal action runs under the same rule: its exceptions reach the base watcher
            // unhandled.
            this.removedItemAction(removedItem, index);
        }
    }
}
