#region Using Directives

using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

#endregion

namespace CYVEREX.Framework.Audio
{
    /// <summary>
    /// Allows playing and controlling background songs.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Access | ImplicitUseKindFlags.Assign | ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.Itself | ImplicitUseTargetFlags.Members)]
    public sealed class BackgroundMusicPlayer
    {
        /// <summary>
        /// Used only by LoadTrack to load songs; Play and IsActiveSong read from the track cache.
        /// </summary>
        private readonly IContentService _contentService;

        /// <summary>
        /// Keyed by ContentItem.Path, so two items with the same path share one Song. Each instance
        /// keeps its own cache, but all of them drive the same static MediaPlayer.
        /// </summary>
        private readonly Dictionary<string, Song> _loadedTracks = new Dictionary<string, Song>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundMusicPlayer"/> class.
        /// </summary>
        /// <param name="instanceResolver">The <see cref="IInstanceResolver" />.</param>
        /// <exception cref="NullReferenceException"><paramref name="instanceResolver" /> is <c>null</c>.</exception>
        public BackgroundMusicPlayer([NotNull] IInstanceResolver instanceResolver)
        {
            _contentService = instanceResolver.Resolve<IContentService>();
        }

        /// <summary>
        /// Gets or sets the volume relative to the master volume.
        /// </summary>
        /// <value>From 0.0f (silence) to 1.0f (full volume).</value>
        public static float Volume
        {
            // Static, so the value is shared by every BackgroundMusicPlayer and by any other code
            // that uses MediaPlayer.
            get { return MediaPlayer.Volume; }
            // Clamped into 0.0f to 1.0f before it reaches MediaPlayer. For example, 1.5f is stored
            // as 1.0f and -0.2f as 0.0f. A volume that is not set (NaN) leaves the volume as it is.
            set { if (float.IsNaN(value)) { return; } MediaPlayer.Volume = Math.Max(Math.Min(value, 1.0f), 0.0f); }
        }

        /// <summary>
        /// Gets a value indicating whether the game has control over music playback.
        /// </summary>
        /// <value><c>True</c> if the game has control over music playback; otherwise, <c>False</c>.</value>
        public static bool GameHasControl { get { return MediaPlayer.GameHasControl; } }

        /// <summary>
        /// Gets a value indicating whether the current song is paused.
        /// </summary>
        /// <value><c>True</c> if the current song is paused; otherwise, <c>False</c>.</value>
        public static bool IsPaused { get { return MediaPlayer.State == MediaState.Paused; } }

        /// <summary>
        /// Gets a value indicating whether the current song is playing.
        /// </summary>
        /// <value><c>True</c> if the current song is playing; otherwise, <c>False</c>.</value>
        public static bool IsPlaying { get { return MediaPlayer.State == MediaState.Playing; } }

        /// <summary>
        /// Gets a value indicating whether the current song is stopped.
        /// </summary>
        /// <value><c>True</c> if the current song is stopped; otherwise, <c>False</c>.</value>
        public static bool IsStopped { get { return MediaPlayer.State == MediaState.Stopped; } }

        /// <summary>
        /// Pauses the player.
        /// </summary>
        public static void Pause()
        {
            Pause(false);
        }

        /// <summary>
        /// Pauses the player.
        /// </summary>
        /// <param name="force">If this value is <c>True</c>, the game won't check if it have access to music playback, i.e. it will try to pause regardless. This could also cause a crash if the game can't pause the player.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can't do anything here.")]
        public static void Pause(bool force)
        {
            // Already paused: return without touching MediaPlayer or checking control.
            if (IsPaused) { return; }
            // Without force, the call does nothing while the game lacks control of playback.
            if (!force && !MediaPlayer.GameHasControl) { return; }
            try
            {
                // Any exception from MediaPlayer is swallowed, so a failed pause leaves the state
                // unchanged and reports nothing.
                MediaPlayer.Pause();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resumes the player.
        /// </summary>
        public static void Resume()
        {
            Resume(false);
        }

        /// <summary>
        /// Resumes the player.
        /// </summary>
        /// <param name="force">If this value is <c>True</c>, the game won't check if it have access to music playback, i.e. it will try to resume regardless. This could also cause a crash if the game can't resume the player.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can't do anything here.")]
        public static void Resume(bool force)
        {
            // Only the Playing state short-circuits, so both Paused and Stopped states reach
            // MediaPlayer.Resume.
            if (IsPlaying) { return; }
            // Without force, the call does nothing while the game lacks control of playback.
            if (!force && !MediaPlayer.GameHasControl) { return; }
            try
            {
                // Exceptions are swallowed here, as in Pause.
                MediaPlayer.Resume();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stop the player.
        /// </summary>
        public static void Stop()
        {
            Stop(false);
        }

        /// <summary>
        /// Stop the player.
        /// </summary>
        /// <param name="force">If this value is <c>True</c>, the game won't check if it have access to music playback, i.e. it will try to stop regardless. This could also cause a crash if the game can't stop the player.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can't do anything here.")]
        public static void Stop(bool force)
        {
            // Already stopped: return before the control check.
            if (IsStopped) { return; }
            if (!force && !MediaPlayer.GameHasControl) { return; }
            try
            {
                // Exceptions are swallowed here, as in Pause.
                MediaPlayer.Stop();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads a background song.
        /// </summary>
        /// <param name="songContentItem">The <see cref="Song"/> background song to load.</param>
        public void LoadTrack([NotNull] ContentItem<Song> songContentItem)
        {
            // Loading a path that is already cached is a no-op, and the first loaded Song is kept.
            if (_loadedTracks.ContainsKey(songContentItem.Path)) { return; }
            var track = _contentService.Load<Song>(songContentItem);
            _loadedTracks.Add(songContentItem.Path, track);
        }

        /// <summary>
        /// Plays a background song.
        /// </summary>
        /// <param name="songContentItem">The <see cref="Song"/> background song to play.</param>
        /// <param name="looped">Indicates whether or not to loop the background song when it ends.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can't do anything here.")]
        public void Play([NotNull] ContentItem<Song> songContentItem, bool looped)
        {
            // Precondition: LoadTrack must have been called for this path, or the indexer throws
            // KeyNotFoundException. The lookup runs before the control check, so a missing track
            // throws even when the game lacks control.
            var track = _loadedTracks[songContentItem.Path];

            if (!MediaPlayer.GameHasControl) { return; }

            // If this Song is already the active one, playing or paused, it is not restarted and
            // the looped flag is left as it was. A stopped song stays the active one, and plays again.
            if (!IsStopped && MediaPlayer.Queue != null && MediaPlayer.Queue.ActiveSong != null && MediaPlayer.Queue.ActiveSong == track) { return; }

            try
            {
                // The current song is stopped before the new one starts.
                MediaPlayer.Stop();
                MediaPlayer.Play(track);
                // Set after Play, so if Play throws, the repeat flag keeps its previous value.
                MediaPlayer.IsRepeating = looped;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Verifys if a specified <see cref="Song"/> is currently loaded and active.
        /// </summary>
        /// <param name="songContentItem">The <see cref="Song"/> background song to verify</param>
        /// <returns><c>True</c> if the <see cref="Song"/> is active and currently playing or paused; otherwise, <c>False</c>.</returns>
        public bool IsActiveSong([NotNull] ContentItem<Song> songContentItem)
        {
            // False for unloaded paths and for a null queue or one without an active song, which
            // keeps the indexer out of reach in those cases.
            if (!_loadedTracks.ContainsKey(songContentItem.Path) || MediaPlayer.Queue == null || MediaPlayer.Queue.ActiveSong == null) { return false; }
            // Reference comparison with the cached Song, so a paused active song still counts.
            return _loadedTracks[songContentItem.Path] == MediaPlayer.Queue.ActiveSong;
        }
    }
}
