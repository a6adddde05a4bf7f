using System;
using System.Collections;
using System.Collections.Generic;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Collections
{
    /// <summary>
    /// Предоставляет коллекцию элементов, сгруппированных по ключевым словам.
    /// </summary>
    /// <typeparam name="TKey">Тип ключей.</typeparam>
    /// <typeparam name="TValue">Тип элементов.</typeparam>
    /// <remarks>Элементы одной группы считаются однотипными и могут быть обработаны отдельно.</remarks>
    public class KeyedItemsCollection<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, ICollection<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Each key maps to its values in insertion order, and one group may hold duplicates.
        /// Remove drops a key once its list is empty. KeyValuePair in this file is the class from
        /// this namespace, not the System type, because the enclosing namespace is searched before
        /// using directives.
        /// </summary>
        private readonly Dictionary<TKey, IList<TValue>> groupedCollection;
        private readonly bool isReadOnly;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KeyedItemsCollection{TKey,TValue}"/>
        /// методом копирования указанного.
        /// </summary>
        /// <param name="itemsCollection">Исходная коллекция.</param>
        /// <param name="readOnly">Указывает, является ли коллекция дочерней для основной и является ли она предназначенной только для чтения.</param>
        public KeyedItemsCollection([NotNull] KeyedItemsCollection<TKey, TValue> itemsCollection, Boolean readOnly)
        {
            // Only the key-to-list map is copied. Each group list is the same object as in the
            // source, so adding to or removing from an existing group shows in both collections,
            // while keys added or dropped later do not.
            this.groupedCollection = new Dictionary<TKey, IList<TValue>>(itemsCollection.groupedCollection);
            this.isReadOnly = readOnly;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KeyedItemsCollection{TKey,TValue}"/>.
        /// </summary>
        public KeyedItemsCollection()
        {
            this.groupedCollection = new Dictionary<TKey, IList<TValue>>();
        }

        #region Methods

        /// <summary>
        /// Добавляет элемент в эту коллекцию.
        /// </summary>
        /// <param name="item">Добавляемый объект.</param>
        public void Add([NotNull] KeyValuePair<TKey, TValue> item)
        {
            // The first value for a key creates its group. A null key makes the dictionary throw
            // ArgumentNullException. A read-only collection refuses every change.
            if (this.isReadOnly)
                throw new NotSupportedException();
            if (!this.groupedCollection.ContainsKey(item.Key))
                this.groupedCollection.Add(item.Key, new List<TValue>());
            this.groupedCollection[item.Key].Add(item.Value);
        }

        /// <summary>
        /// Добавляет элемент в эту коллекцию.
        /// </summary>
        /// <param name="key">Ключевое слово элемента.</param>
        /// <param name="value">Добавляемый объект.</param>
        public void Add(TKey key, TValue value)
        {
            this.Add(new KeyValuePair<TKey, TValue>(key, value, this.IsReadOnly));
        }

        /// <summary>
        /// Удаляет элемент из этой коллекции.
        /// </summary>
        /// <param name="item">Удаляемый элемент.</param>
        /// <returns>Значение истина, если элемент успешно удален; в противном случае - значение ложь.</returns>
        public Boolean Remove([NotNull] KeyValuePair<TKey, TValue> item)
        {
            if (this.isReadOnly)
                throw new NotSupportedException();
            if (this.groupedCollection.ContainsKey(item.Key))
            {
                // List.Remove takes out only the first equal value, so with (k,5) stored twice one
                // call leaves one (k,5).
                if (this.groupedCollection[item.Key].Remove(item.Value))
                {
                    // Dropping the emptied group keeps ContainsKey, Keys and the enumerator free
                    // of keys with no values.
                    if (this.groupedCollection[item.Key].Count == 0)
                        this.groupedCollection.Remove(item.Key);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Удаляет все элементы из этой коллекции.
        /// </summary>
        public void Clear()
        {
            if (this.isReadOnly)
                throw new NotSupportedException();
            this.groupedCollection.Clear();
        }

        /// <summary>
        /// Удаляет элемент с указанным ключевым словом из этой коллекции.
        /// </summary>
        /// <param name="key">Ключевое слово удаляемого элемента.</param>
        /// <param name="value">Удаляемый элемент.</param>
        public void Remove(TKey key, TValue value)
        {
            // The success result is discarded; use the pair overload to learn whether anything was
            // removed.
            this.Remove(new KeyValuePair<TKey, TValue>(key, value, this.IsReadOnly));
        }

        /// <summary>
        /// Удаляет все элементы из этой коллекции.
        /// </summary>
        protected virtual void ClearItems()
        {
            this.Clear();
        }

        /// <summary>
        /// Удаляет из этой коллекции все элементы, сгруппированные по указанному ключевому слову.
        /// </summary>
        /// <param name="key">Ключевое слово удаляемых элементов.</param>
        protected virtual void RemoveItem(TKey key)
        {
            // Removes the whole group at once; a missing key is ignored.
            this.groupedCollection.Remove(key);
        }

        /// <summary>
        /// Проверяет, содержится ли в коллекции указанный элемент.
        /// </summary>
        /// <param name="item">Проверяемый элемент.</param>
        /// <returns>Значение истина, если элемент найден в коллекции; в противном случае - значение ложь.</returns>
        public Boolean Contains([NotNull] KeyValuePair<TKey, TValue> item)
        {
            // ContainsKey is checked first so an absent key yields false instead of
            // KeyNotFoundException.
            return this.groupedCollection.ContainsKey(item.Key) &&
                   this.groupedCollection[item.Key].Contains(item.Value);
        }

        /// <summary>
        /// Проверяет, содержатся ли в коллекции элементы с указанным ключевым словом.
        /// </summary>
        /// <param name="key">Проверяемое ключевое слово.</param>
        /// <returns>Значение истина, если элемент найден в коллекции; в противном случае - значение ложь.</returns>
        public Boolean ContainsKey(TKey key)
        {
            return this.groupedCollection.ContainsKey(key);
        }

        /// <summary>
        /// Writes pairs group by group in dictionary key order, each group in insertion order. With
        /// A→[1,2], B→[3] and arrayIndex 1, array[1..3] receives (A,1),(A,2),(B,3). There is no
        /// length check, so a short array throws IndexOutOfRangeException after earlier slots are
        /// already written.
        /// </summary>
        public void CopyTo([NotNull] KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            int i = arrayIndex;

            foreach (TKey key in this.groupedCollection.Keys)
            {
                foreach (TValue value in this.groupedCollection[key])
                {
                    array[i] = new KeyValuePair<TKey, TValue>(key, value, this.IsReadOnly);
                    i++;
                }
            }
        }

        #endregion

        #region Interface implementations: IEnumerable<KeyValuePair<TKey, TValue>>

        /// <summary>
        /// Возвращает перечислитель, выполняющий обход содержимого этой коллекции.
        /// </summary>
        /// <returns>Перечислитель для <see cref="KeyedItemsCollection{TKey,TValue}"/>.</returns>
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            // The struct enumerator is boxed here. It reads the live dictionary and lists, so
            // changing the collection during a loop makes the next MoveNext throw
            // InvalidOperationException.
            return new ItemEnumerator(this);
        }

        /// <summary>
        /// Возвращает перечислитель, выполняющий обход содержимого этой коллекции.
        /// </summary>
        /// <returns>Перечислитель для <see cref="KeyedItemsCollection{TKey,TValue}"/>.</returns>
        public IEnumerator GetEnumerator()
        {
            // A foreach over the class binds to this public method and types each item as object;
            // cast to IEnumerable<KeyValuePair<TKey, TValue>> for typed items.
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }

        #endregion

        #region Enumerator

        /// <summary>
        /// Предоставляет перечислитель для <see cref="KeyedItemsCollection{TKey,TValue}"/>.
        /// </summary>
        private struct ItemEnumerator : IEnumerator<KeyValuePair<TKey, TValue>>
        {
            private readonly KeyedItemsCollection<TKey, TValue> collection;
            private KeyValuePair<TKey, TValue> currentItem;
            private IEnumerator<TKey> keysEnumerator;
            private IEnumerator<TValue> valuesEnumerator;

            /// <summary>
            /// Инициализирует новый экземпляр класса <see cref="ItemEnumerator"/>.
            /// </summary>
            /// <param name="keyedItemsCollection">Коллекция, которую перечисляет перечислитель.</param>
            internal ItemEnumerator([NotNull] KeyedItemsCollection<TKey, TValue> keyedItemsCollection)
            {
                this.collection = keyedItemsCollection;
                this.keysEnumerator = this.collection.groupedCollection.Keys.GetEnumerator();
                this.valuesEnumerator = null;
                this.currentItem = new KeyValuePair<TKey, TValue>(default(TKey), default(TValue), this.collection.IsReadOnly);
            }

            #region Implementation of IEnumerator<KeyValuePair<TKey,TValue>>

            /// <summary>
            /// Возвращает элемент в текущей позиции перечислителя.
            /// </summary>
            /// <returns>Элемент в текущей позиции перечислителя.</returns>
            public KeyValuePair<TKey, TValue> Current
            {
                get { return this.currentItem; }
            }

            /// <summary>
            /// Возвращает элемент в текущей позиции перечислителя.
            /// </summary>
            /// <returns>Элемент в текущей позиции перечислителя.</returns>
            /// <exception cref="InvalidOperationException">Не задано значение текущего элемента.</exception>
            object IEnumerator.Current
            {
                get
                {
                    // Null only before the first MoveNext or after Reset; once the end is reached
                    // the default pair is returned instead.
                    if (this.valuesEnumerator == null)
                        throw new InvalidOperationException();
                    return this.Current;
                }
            }

            /// <summary>
            /// Выполняет определяемые приложением задачи, связанные с освобождением, высвобождением или сбросом неуправляемых ресурсов.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// Выполняет перечислитель к следующему элементу в перечислении.
            /// </summary>
            /// <returns>Значение истина, если перечислитель был успешно перемещен к следующему элементу; значение ложь, если перечислитель достиг конца перечисления.</returns>
            public bool MoveNext()
            {
                // Stays within the current group while it has values, then moves to the next key.
                // A group emptied through a list shared with another collection is skipped.
                while (this.valuesEnumerator == null || !this.valuesEnumerator.MoveNext())
                {
                    if (!this.keysEnumerator.MoveNext())
                    {
                        this.currentItem = new KeyValuePair<TKey, TValue>(default(TKey), default(TValue), this.collection.IsReadOnly);
                        return false;
                    }
                    this.valuesEnumerator = this.collection.groupedCollection[this.keysEnumerator.Current].GetEnumerator();
                }
                // A fresh pair per step, so editing the returned pair never changes the stored
                // value.
                this.currentItem = new KeyValuePair<TKey, TValue>(this.keysEnumerator.Current, this.valuesEnumerator.Current, this.collection.IsReadOnly);

                return true;
            }

            /// <summary>
            /// Настраивает перечислитель в начальную позицию, которая предшествует первой записи в коллекции.
            /// </summary>
            public void Reset()
            {
                this.keysEnumerator.Reset();
                this.keysEnumerator = this.collection.groupedCollection.Keys.GetEnumerator();
                this.valuesEnumerator = null;
                this.currentItem = new KeyValuePair<TKey, TValue>(default(TKey), default(TValue), this.collection.IsReadOnly);
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Возвращает или задает значение <see cref="IList{TValue}"/>, ассоциированное с заданным ключом.
        /// </summary>
        /// <value>Элементы, ассоциированные с заданным ключом.</value>
        /// <param name="key">Ключ получаемого или задаваемого элемента.</param>
        public IList<TValue> this[TKey key]
        {
            [NotNull]
            get
            {
                // Returns a copy, so changes to the returned list do not reach the collection. A
                // missing key throws KeyNotFoundException.
                return new List<TValue>(this.groupedCollection[key]);
            }
            protected set
            {
                // A null list is ignored and leaves the key as it was. A non-null list is stored
                // as given, so later changes by the caller show in the collection, and an empty
                // list leaves a key with no values.
                if (value != null)
                {
                    if (this.groupedCollection.ContainsKey(key))
                    {
                        this.groupedCollection[key] = value;
                    }
                    else
                    {
                        this.groupedCollection.Add(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает ключевые слова, содержащиеся в коллекции.
        /// </summary>
        /// <value>Ключевые слова, содержащиеся в коллекции.</value>
        public ICollection<TKey> Keys
        {
            get
            {
                // This is the live key collection. It reflects later adds and removes and cannot
                // be enumerated while the collection changes.
                return this.groupedCollection.Keys;
            }
        }

        /// <summary>
        /// Возвращает значения, содержащиеся в коллекции.
        /// </summary>
        /// <value>Значения, содержащиеся в коллекции.</value>
        public ICollection<TValue> Values
        {
            get
            {
                // Built anew on each call in key order; changes to the result do not affect the
                // collection.
                List<TValue> values = new List<TValue>();

                foreach (TKey key in this.groupedCollection.Keys)
                {
                    values.AddRange(this.groupedCollection[key]);
                }
                return values;
            }
        }

        /// <summary>
        /// Возвращает значение, показывающее, доступна ли эта коллекция только для чтения.
        /// </summary>
        /// <value>Значение истина, если эта коллекция доступна только для чтения; в противном случае - значение ложь.</value>
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }
        }

        /// <summary>
        /// Возвращает количество элементов, содержащихся в коллекции.
        /// </summary>
        /// <value>Количество элементов, содержащихся в коллекции.</value>
        public int Count
        {
            get
            {
                // Counts values, not keys, and walks every group on each call: A→[1,2], B→[3]
                // gives 3.
                int count = 0;

                foreach (TKey key in this.groupedCollection.Keys)
                {
                    count += this.groupedCollection[key].Count;
                }
                return count;
            }
        }
        #endregion
    }
}
