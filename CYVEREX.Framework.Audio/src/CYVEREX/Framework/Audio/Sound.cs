#region Using Directives

using TalriTia.Net.Annotations;
using TalriTia.Net.Extensions;
using Microsoft.Xna.Framework.Audio;
using System;
using CYVEREX.Framework.Content;

#endregion

namespace CYVEREX.Framework.Audio
{
    /// <summary>
    /// Represents a sound effect.
    /// </summary>
    public sealed class Sound : Asset<SoundEffect>
    {
        /// <summary>
        /// When null or whitespace, Name falls back to the content's own name.
        /// </summary>
        private string _name;

        private string _category;

        private bool _looped;

        private float _pan;

        private float _pitch;

        /// <summary>
        /// Changed only through SetState, so it reflects what the audio code last reported rather
        /// than a live instance state.
        /// </summary>
        private SoundState _state;

        /// <summary>
        /// Initializes a new instance of the <see cref="Sound"/> class.
        /// </summary>
        /// <param name="contentManager">The content manager that loads the sound effect.</param>
        internal Sound([NotNull] IContentManager contentManager) : base(contentManager)
        {
            // SoundState.Playing is the enum's zero value, so a new sound must be set to read as
            // Stopped, as a released one does; the emitter would take it for playing otherwise.
            SetState(SoundState.Stopped);
        }

        /// <summary>
        /// Gets or sets a <see cref="SoundEffect" /> <see cref="SoundEffectCategory" />.
        /// </summary>
        public string Category { get { return _category; } set { _category = value; } }

        /// <summary>
        /// Gets a <see cref="SoundEffect"/> <see cref="TimeSpan"/>.
        /// </summary>
        public TimeSpan Duration { get { return base.Content.Duration; } }

        /// <summary>
        /// Gets or sets a <see cref="SoundEffect" /> looped state. If <c>True</c> <see cref="SoundEffect" /> should loop.
        /// </summary>
        public bool IsLooped { get { return _looped; } set { _looped = value; } }

        /// <summary>
        /// Gets or sets a <see cref="SoundEffect"/> name.
        /// </summary>
        /// <value>Returns a string that represents current sound effect.</value>
        [NotNull]
        public string Name
        {
            get
            {
                // Null, empty and whitespace-only names all fall back to the content name.
                if (!_name.IsNullOrWhiteSpace())
                {
                    return _name;
                }
                return base.Content.Name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="SoundEffect"/> pan value.
        /// The pan value represents the positioning of the song in the stereo mix, from -1.0f (left) to 1.0f (right).
        /// </summary>
        public float Pan { get { return _pan; } set { _pan = value; } }

        /// <summary>
        /// Gets or sets a <see cref="SoundEffect" /> pitch.
        /// </summary>
        public float Pitch { get { return _pitch; } set { _pitch = value; } }

        /// <summary>
        /// Gets a <see cref="SoundEffect" /> <see cref="SoundState">state</see>.
        /// </summary>
        public SoundState State { get { return _state; } }

        /// <summary>
        /// Internal, so callers outside the assembly cannot change the reported state.
        /// </summary>
        internal void SetState(SoundState state)
        {
            _state = state;
        }

        protected override void OnReleased()
        {
            base.OnReleased();
            // A released sound reads as Stopped, so emitter checks such as Stop and
            // RemoveSoundEffect treat it as idle.
            SetState(SoundState.Stopped);
            // Clearing the override makes Name fall back to the content name again.
            _name = null;
        }
    }
}
