#region Using Directives

using TalriTia.Net.Annotations;
using System;
using System.Linq;
using System.Threading;
using CYVEREX.Framework.Collections;

#endregion

namespace CYVEREX.Framework.Audio
{
    /// <summary>
    /// Represents a collection of audio categories.
    /// <remarks>The expected behavior is that each audio category in the collection inherits the volume of the <see cref="AudioManager" />.</remarks>
    /// </summary>
    public sealed class SoundEffectCategoryCollection : ObservableCollection<SoundEffectCategory>
    {
        /// <summary>
        /// May be null: it starts null and stays null after a name lookup that matches nothing.
        /// </summary>
        private SoundEffectCategory _defaultCategory;

        private EventHandler _defaultCategoryChanged;

        /// <summary>
        /// Raised with the collection as sender whenever any member category's volume changes.
        /// Handlers cannot tell which category changed.
        /// </summary>
        private EventHandler _volumeChanged;

        /// <summary>
        /// Occurs when the <see cref="DefaultCategory" /> value changes.
        /// </summary>
        public event EventHandler DefaultCategoryChanged
        {
            add
            {
                // Lock-free add using a compare-and-swap retry loop, like
                // SoundEffectCategory.VolumeChanged.
                var handler = _defaultCategoryChanged;
                EventHandler tmpHandler;
                do
                {
                    tmpHandler = handler;
                    var newHandler = Delegate.Combine(tmpHandler, value);
                    handler = Interlocked.CompareExchange(ref _defaultCategoryChanged, (EventHandler)newHandler, tmpHandler);
                }
                while (handler != tmpHandler);
            }
            remove
            {
                // Lock-free remove using the same retry loop.
                var handler = _defaultCategoryChanged;
                EventHandler tmpHandler;
                do
                {
                    tmpHandler = handler;
                    var newHandler = Delegate.Remove(tmpHandler, value);
                    handler = Interlocked.CompareExchange(ref _defaultCategoryChanged, (EventHandler)newHandler, tmpHandler);
                }
                while (handler != tmpHandler);
            }
        }

        /// <summary>
        /// Internal counterpart of an event accessor for the forwarded volume notifications, using
        /// the same compare-and-swap loop.
        /// </summary>
        internal void AddVolumeChangedHandler(EventHandler value)
        {
            var handler = _volumeChanged;
            EventHandler tmpHandler;
            do
            {
                tmpHandler = handler;
                var newHandler = Delegate.Combine(tmpHandler, value);
                handler = Interlocked.CompareExchange(ref _volumeChanged, (EventHandler)newHandler, tmpHandler);
            }
            while (handler != tmpHandler);
        }
        internal void RemoveVolumeChangedHandler(EventHandler value)
        {
            var handler = _volumeChanged;
            EventHandler tmpHandler;
            do
            {
                tmpHandler = handler;
                var newHandler = Delegate.Remove(tmpHandler, value);
                handler = Interlocked.CompareExchange(ref _volumeChanged, (EventHandler)newHandler, tmpHandler);
            }
            while (handler != tmpHandler);
        }

        /// <summary>
        /// Gets the master <see cref="AudioManager" /> audio category. It is also known by the name of the master volume control.
        /// <remarks>Changing the volume of this control affects all other audio categories in the collection.</remarks>
        /// <para>The volume of this audio category is controlled in the <see cref="AudioManager" />.</para>
        /// </summary>
        [CanBeNull]
        public SoundEffectCategory DefaultCategory { get { return _defaultCategory; } }

        private void SetDefaultCategory(SoundEffectCategory category)
        {
            // Reassigning the current default raises nothing.
            if (_defaultCategory == category) { return; }
            _defaultCategory = category;
            if (_defaultCategoryChanged != null)
            {
                _defaultCategoryChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set the default <see cref="SoundEffectCategory" />.
        /// </summary>
        /// <param name="name">The default <see cref="SoundEffectCategory" /> name.</param>
        public void SetDefaultCategory([NotNull] string name)
        {
            // If no category matches, the default becomes null. If several share the name, the
            // first in collection order wins. The comparison is ordinal and case-sensitive.
            var category = this.Where(x => x.Name == name).FirstOrDefault();
            SetDefaultCategory(category);
        }

        /// <summary>
        /// Removes all elements from this collection.
        /// </summary>
        public override void Clear()
        {
            // Every category is unsubscribed before the list empties, so removed categories no
            // longer forward volume changes.
            foreach (SoundEffectCategory category in this)
            {
                // The new delegate equals the one added in Insert because it wraps the same target
                // and method, so the removal matches.
                category.VolumeChanged -= new EventHandler(OnVolumeChanged);
            }
            base.Clear();
        }

        /// <summary>
        /// Inserts an element into this collection at the specified index.
        /// </summary>
        /// <param name="index">The index by which the specified item should be inserted.</param>
        /// <param name="item">The specified item.</param>
        public override void Insert(int index, [NotNull] SoundEffectCategory item)
        {
            // Subscribed before the base insert. If the base throws, the item stays subscribed
            // even though it is not in the collection.
            item.VolumeChanged += new EventHandler(OnVolumeChanged);
            base.Insert(index, item);
        }

        /// <summary>
        /// Removes an element in this collection at the specified index.
        /// </summary>
        /// <param name="index">The index at which the specified item should be removed.</param>
        public override void RemoveAt(int index)
        {
            // The index is read before removal. An invalid index throws here, before anything
            // changes.
            this[index].VolumeChanged -= new EventHandler(OnVolumeChanged);
            base.RemoveAt(index);
        }

        /// <summary>
        /// Replaces the element in this collection at the specified index.
        /// </summary>
        /// <param name="index">The index at which the specified item should be replaced.</param>
        /// <param name="item">The specified item.</param>
        protected override void SetItem(int index, [NotNull] SoundEffectCategory item)
        {
            // The outgoing item is unsubscribed and the incoming one subscribed, so each item in
            // the list has exactly one forwarding handler.
            this[index].VolumeChanged -= new EventHandler(OnVolumeChanged);
            item.VolumeChanged += new EventHandler(OnVolumeChanged);
            base.SetItem(index, item);
        }

        private void OnVolumeChanged([NotNull] object sender, [NotNull]EventArgs e)
        {
            if (_volumeChanged != null)
            {
                // The original sender is replaced by the collection.
                _volumeChanged(this, EventArgs.Empty);
            }
        }
    }
}
