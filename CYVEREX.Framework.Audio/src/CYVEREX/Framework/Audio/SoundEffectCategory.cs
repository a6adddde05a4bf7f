#region Using Directives

using Microsoft.Xna.Framework.Audio;
using System;
using System.Threading;

#endregion

namespace CYVEREX.Framework.Audio
{
    /// <summary>
    /// Represents a sound effect category.
    /// </summary>
    public sealed class SoundEffectCategory
    {
        /// <summary>
        /// Not clamped here. The documented 0.0f to 1.0f range is up to the caller, and a new
        /// category starts at 0.0f.
        /// </summary>
        private float _volume;

        private EventHandler _volumeChanged;

        private string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundEffectCategory"/> class.
        /// </summary>
        /// <param name="name">The name of the category.</param>
        public SoundEffectCategory(string name)
        {
            SetName(name);
        }

        /// <summary>
        /// Occurs when <see cref="Volume"/> property value changes.
        /// </summary>
        public event EventHandler VolumeChanged
        {
            add
            {
                // Lock-free add: the field is swapped only if it still holds the delegate read at
                // the start, otherwise the loop retries with the newer value. This keeps
                // concurrent subscribers from losing each other.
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
            remove
            {
                // Same compare-and-swap retry as add, using Delegate.Remove.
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
        }

        /// <summary>
        /// Gets a sound effect category <see cref="String">Name</see>.
        /// </summary>
        public string Name { get { return _name; } }

        private void SetName(string value)
        {
            _name = value;
        }

        /// <summary>
        /// Gets or sets a sound effect category <see cref="SoundEffect" /> volume.
        /// <note>Range between 0.0f and 1.0f.</note>
        /// </summary>
        public float Volume
        {
            get { return _volume; }
            set
            {
                // Exact float equality, so setting the same value raises nothing, while any
                // different value, however small the change, raises the event.
                if (_volume == value) { return; }
                _volume = value;
                if (_volumeChanged != null)
                {
                    // Raised synchronously on the thread that sets Volume.
                    _volumeChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
