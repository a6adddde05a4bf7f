using System;

namespace CYVEREX.Framework.Collections
{
    /// <summary>
    /// Представляет пару "ключ-значение".
    /// </summary>
    /// <typeparam name="TKey">Тип ключа.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    public class KeyValuePair<TKey, TValue>
    {
        /// <summary>
        /// A mutable class, not the System struct. The collection builds a new pair for every item
        /// it hands out, so setting Key or Value on such a pair never moves or changes the stored
        /// value.
        /// </summary>
        private readonly Boolean isReadOnly;
        private TKey key;
        private TValue value;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KeyValuePair{TKey,TValue}"/>.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="value">Значение.</param>
        /// <param name="isReadOnly">Значение показывает, расположен ли данный элемент в коллекции-оболочке "только для чтения".</param>
        public KeyValuePair(TKey key, TValue value, Boolean isReadOnly)
        {
            this.key = key;
            this.value = value;
            this.isReadOnly = isReadOnly;
        }

        /// <summary>
        /// Возвращает или устанавливает ключ.
        /// </summary>
        /// <value>Ключ.</value>
        public TKey Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Возвращает или устанавливает значение.
        /// </summary>
        /// <value>Значение.</value>
        public TValue Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
