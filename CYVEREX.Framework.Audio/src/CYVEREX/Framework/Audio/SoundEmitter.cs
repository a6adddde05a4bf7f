#region Using Directives

using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CYVEREX.Framework.Hierarchy;

#endregion

namespace CYVEREX.Framework.Audio
{
    /// <summary>
    /// Provides basic sound emitter for CYVEREX sound effects.
    /// </summary>
    public sealed class SoundEmitter : Functionality
    {
        private readonly AudioService _soundManager;

        /// <summary>
        /// Duplicates are allowed. Adding the same Sound twice makes GetSoundEffect throw for its
        /// name.
        /// </summary>
        private readonly List<Sound> _soundEffects = new List<Sound>();

        private readonly ReadOnlyCollection<Sound> _readOnlySoundEffects;

        /// <summary>
        /// Sounds requested while the emitter is not in the game. Created lazily and dropped once
        /// they have been replayed.
        /// </summary>
        private List<Sound> _soundsCacheList;

        private bool _disposed;

        internal SoundEmitter([NotNull] AudioService audioService)
        {
            _soundManager = audioService;
            _readOnlySoundEffects = new ReadOnlyCollection<Sound>(_soundEffects);
        }

        /// <summary>
        /// Gets a value indicating whether the object is disposed.
        /// </summary>
        public bool IsDisposed { get { return _disposed; } }

        private void SetDisposed(bool value)
        {
            _disposed = value;
        }

        /// <summary>
        /// Gets a collections of all sound effects.
        /// </summary>
        [NotNull]
        public ReadOnlyCollection<Sound> SoundEffects { get { return _readOnlySoundEffects; } }

        /// <summary>
        /// Adds a new sound effect to <see cref="SoundEffects">SoundEffects collection.</see>.
        /// </summary>
        /// <param name="sound">A <see cref="Sound">Sound</see> to add.</param>
        public void AddSoundEffect([NotNull] Sound sound)
        {
            _soundEffects.Add(sound);
        }

        /// <summary>
        /// Gets a <see cref="Sound">Sound</see> with a specified name.
        /// </summary>
        /// <param name="soundEffectName">The name of the sound to get.</param>
        /// <returns>The <see cref="Sound">Sound</see> representation within the sound effects collection.</returns>
        [NotNull]
        public Sound GetSoundEffect([NotNull] string soundEffectName)
        {
            // Single throws InvalidOperationException when no sound or more than one sound has
            // this name. Name here includes the fallback to the content name.
            return _soundEffects.Where(item => item.Name == soundEffectName).Single();
        }

        /// <summary>
        /// Pauses a specified sound effect.
        /// </summary>
        /// <param name="soundEffectName">The <see cref="Sound">Sound</see> name to pause.</param>
        public void Pause([NotNull] string soundEffectName)
        {
            Pause(GetSoundEffect(soundEffectName));
        }

        /// <summary>
        /// Pauses a specified sound effect.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to pause.</param>
        public void Pause([NotNull] Sound sound)
        {
            // Outside the game the pause is ignored, unlike Play, which queues.
            if (!IsInGame) { return; }
            _soundManager.PauseSoundEffect(sound);
        }

        /// <summary>
        /// Plays a specified sound effect.
        /// </summary>
        /// <param name="soundEffectName">The <see cref="Sound">Sound</see> name to play.</param>
        public void Play([NotNull] string soundEffectName)
        {
            // Defaults to no restart, so a sound that is already playing is left alone.
            Play(GetSoundEffect(soundEffectName), false);
        }

        /// <summary>
        /// Plays a specified sound effect.
        /// </summary>
        /// <param name="soundEffectName">The <see cref="Sound">Sound</see> name to play.</param>
        /// <param name="restartIfPlaying">If the sound effect is being played it will force to stop and play again if the value is <c>True</c>; else, it will not respond.</param>
        public void Play([NotNull] string soundEffectName, bool restartIfPlaying)
        {
            Play(GetSoundEffect(soundEffectName), restartIfPlaying);
        }

        /// <summary>
        /// Plays a specified sound effect.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to play.</param>
        public void Play([NotNull] Sound sound)
        {
            Play(sound, false);
        }

        /// <summary>
        /// Plays a specified sound effect.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to play.</param>
        /// <param name="restartIfPlaying">If the sound effect is being played it will force to stop and play again if the value is <c>True</c>; else, it will not respond.</param>
        public void Play([NotNull] Sound sound, bool restartIfPlaying)
        {
            // The state check comes before the in-game check. A playing sound with restart is
            // stopped immediately and then either replayed or queued.
            if (sound.State == SoundState.Playing)
            {
                if (restartIfPlaying) { Stop(sound, true); }
                else { return; }
            }
            if (!IsInGame)
            {
                // The queue is not de-duplicated. The same sound queued twice is replayed twice on
                // entry, and the second call is skipped only if the first left it Playing.
                if (_soundsCacheList == null) { _soundsCacheList = new List<Sound>(); }
                _soundsCacheList.Add(sound);
                return;
            }
            _soundManager.PlaySoundEffect(sound);
        }

        /// <summary>
        /// Removes a sound effect from the collection of registered sound effects.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to remove.</param>
        public void RemoveSoundEffect([NotNull] Sound sound)
        {
            // The sound is stopped immediately before it leaves the list, so it does not keep
            // sounding untracked.
            if (sound.State != SoundState.Stopped)
            {
                Stop(sound, true);
            }
            _soundEffects.Remove(sound);
        }

        /// <summary>
        /// Resumes a specified sound effect.
        /// </summary>
        /// <param name="soundEffectName">The <see cref="Sound">Sound</see> name to resume.</param>
        public void Resume([NotNull] string soundEffectName)
        {
            Resume(GetSoundEffect(soundEffectName));
        }

        /// <summary>
        /// Resumes a specified sound effect.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to resume.</param>
        public void Resume([NotNull] Sound sound)
        {
            // Outside the game the resume is ignored and not queued.
            if (!IsInGame) { return; }
            // Only a Paused sound is resumed. Playing and Stopped sounds are left as they are.
            if (sound.State != SoundState.Paused) { return; }
            _soundManager.ResumeSoundEffect(sound);
        }

        /// <summary>
        /// Stops a specified sound effect.
        /// </summary>
        /// <param name="soundEffectName">The <see cref="Sound">Sound</see> name to stop.</param>
        public void Stop([NotNull] string soundEffectName)
        {
            // The name overload defaults to a scheduled stop, while Stop(Sound) defaults to
            // immediate.
            Stop(soundEffectName, false);
        }

        /// <summary>
        /// Stops a specified sound effect.
        /// </summary>
        /// <param name="soundEffectName">The <see cref="Sound">Sound</see> name to stop.</param>
        /// <param name="immediate">If this value is <c>True</c> the sound effect will stop immediately not matter how long it is playing. If this value is <c>False</c> the sound effect will be scheduled to stop, and will be stopped automatically the next time that the <see cref="AudioManager"/> is updated.</param>
        public void Stop([NotNull] string soundEffectName, bool immediate)
        {
            Stop(GetSoundEffect(soundEffectName), immediate);
        }

        /// <summary>
        /// Stops a specified sound effect.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to stop.</param>
        public void Stop([NotNull] Sound sound)
        {
            Stop(sound, true);
        }

        /// <summary>
        /// Stops a specified sound effect.
        /// </summary>
        /// <param name="sound">The <see cref="Sound">Sound</see> to stop.</param>
        /// <param name="immediate">If this value is <c>True</c> the sound effect will stop immediately not matter how long it is playing. If this value is <c>False</c> the sound effect will be scheduled to stop, and will be stopped automatically the next time that the <see cref="AudioManager"/> is updated.</param>
        public void Stop([NotNull] Sound sound, bool immediate)
        {
            // Already stopped sounds are not passed to the service.
            if (sound.State == SoundState.Stopped) { return; }
            _soundManager.StopSoundEffect(sound, immediate);
        }

        /// <summary>
        /// Called when <see cref="CYVEREX.Framework.Hierarchy.Node.AddedToGame" /> is invoked.
        /// </summary>
        protected override void OnAddedToGame()
        {
            base.OnAddedToGame();

            // Replay assumes IsInGame is true by now. If Play queued again, it would add to the
            // list being enumerated and the foreach would throw.
            if (_soundsCacheList == null) { return; }
            foreach (var sound in _soundsCacheList)
            {
                Play(sound);
            }
            // Cleared and nulled so the queued sounds play only once.
            _soundsCacheList.Clear();
            _soundsCacheList = null;
        }

        protected override void OnDisposed(bool disposing)
        {
            base.OnDisposed(disposing);

            // Runs once. The flag is set only at the end of a disposing call.
            if (IsDisposed) { return; }
            // The finalizer path skips the managed cleanup below.
            if (!disposing) { return; }

            if (_soundsCacheList != null)
            {
                _soundsCacheList.Clear();
            }
            // Every registered Sound is disposed, including ones that may be shared elsewhere. The
            // list itself is not emptied.
            for (int i = 0; i < _soundEffects.Count; i++)
            {
                _soundEffects[i].Dispose();
            }
            SetDisposed(true);
        }

        /// <summary>
        /// Called when <see cref="CYVEREX.Framework.Hierarchy.Node.RemovedFromGame" /> is invoked.
        /// </summary>
        protected override void OnRemovedFromGame()
        {
            // Every sound that is not stopped is stopped immediately through Stop(Sound). The
            // queued sounds in the cache are kept for the next OnAddedToGame.
            foreach (var sound in _soundEffects)
            {
                if (sound.State == SoundState.Stopped) { continue; }
                Stop(sound);
            }
        }
    }
}
