using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using CYVEREX.Framework.Templates;

namespace CYVEREX.Framework.Audio
{
	/// <summary>
	/// Represents a playback of a sound effect. A playback instance is required by a <see cref="SoundEmitter"/>
	/// to play a sound.
	/// </summary>
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public class SoundPlayback : IPlayback
	{
		private readonly SoundEmitter m_emitter;
		private readonly Func<TimeSpan> m_getDelayFunction;
		private readonly SoundPlaybackMode m_PlaybackMode;
		private readonly Sound m_sound;

		private TimeSpan m_currentDelay;
		private bool m_needsUpdate;
		private bool m_playStopMode;
		private bool m_StopImmediately;

		/// <summary>
		/// Initializes a new instance of the <see cref="SoundPlayback"/> class that starts the sound and lets it play out
		/// (<see cref="SoundPlaybackMode.StartPlayingSound"/>), as the controls' click sounds need, without a repeat delay.
		/// </summary>
		/// <param name="emitter">The sound emitter used to play or stop <paramref name="sound"/>.</param>
		/// <param name="sound">The sound object to play/stop.</param>
		public SoundPlayback([NotNull] SoundEmitter emitter, [NotNull] Sound sound)
			: this(emitter, sound, SoundPlaybackMode.StartPlayingSound, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SoundPlayback"/> class.
		/// </summary>
		/// <param name="emitter">The sound emitter used to play or stop <paramref name="sound"/>.</param>
		/// <param name="sound">The sound object to play/stop.</param>
		/// <param name="playbackMode">
		///		If you just want to have a sound as it is, pass in <see cref="SoundPlaybackMode.Playback"/> otherwise
		///		you can use a sound to play one sound and stop another depending whether the instance is <see cref="Play"/>ed or
		///		<see cref="Stop"/>ped. This enables you for example to send out a sound to alert others to stop a given workout.
		/// </param>
		/// <param name="getDelayFunction">
		///		Required to get the delay for the sound playback or can be set if <paramref name="emitter"/> is <see langword="null"/>.
		///		This method is only used when <paramref name="playbackMode"/> is set to <see cref="SoundPlaybackMode.Playback"/>.
		/// </param>
		public SoundPlayback([NotNull] SoundEmitter emitter, [NotNull] Sound sound, SoundPlaybackMode playbackMode, [CanBeNull] Func<TimeSpan> getDelayFunction)
		{
			m_emitter = emitter;
			m_sound = sound;
			m_PlaybackMode = playbackMode;
			m_getDelayFunction = getDelayFunction;
			// ReSharper disable once ConvertIfStatementToSwitchStatement
			if (m_PlaybackMode == SoundPlaybackMode.Playback)
			{
				// Replay is only counted down in Playback mode with a delay function. Otherwise
				// NeedsUpdate stays false.
				m_needsUpdate = getDelayFunction != null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SoundPlayback"/> needs to be updated with
		/// <see cref="Update"/> to take care about the delay.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if this instance needs an <see cref="Update"/>, <see langword="false" /> otherwise.
		/// </value>
		public bool NeedsUpdate
		{
			get { return m_needsUpdate; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SoundPlayback"/> shall be played on state changes only.
		/// </summary>
		/// <value>
		/// <see langword="true" /> to play this instance only on a change of its state, <see langword="false" /> to play it always.
		/// </value>
		public bool PlayedOnStateChangesOnly
		{
			get { return m_playStopMode; }
			set { m_playStopMode = value; }
		}

		public bool StopImmediately
		{
			get { return m_StopImmediately; }
			set { m_StopImmediately = value; }
		}

		/// <summary>
		/// Plays the sound of this instance.
		/// </summary>
		public void Play()
		{
			if (m_PlaybackMode == SoundPlaybackMode.Playback ||
				m_PlaybackMode == SoundPlaybackMode.StartPlayingSound)
			{
				m_emitter.Play(m_sound);
			}
			else
			{
				// In StopSound mode, playing this instance stops the sound.
				m_emitter.Stop(m_sound, StopImmediately);
			}
		}

		/// <summary>
		/// Stops the sound of this instance.
		/// </summary>
		public void Stop()
		{
			// A disposed emitter is skipped.
			if (m_emitter.IsDisposed) return;

			// The other modes act only through Play.
			if (m_PlaybackMode == SoundPlaybackMode.Playback)
			{
				m_emitter.Stop(m_sound, StopImmediately);
			}
		}

		/// <summary>
		/// Counts down the delay and plays the sound again once the delay has passed.
		/// </summary>
		/// <param name="gameTime">The time passed since the last call to Update in a <see cref="GameTime"/> structure.</param>
		public void Update(GameTime gameTime)
		{
			// While the sound is still playing the countdown is paused, so the delay is measured
			// from when the sound stopped.
			if (m_sound.State == SoundState.Playing)
			{
				return;
			}

			if (m_currentDelay == TimeSpan.Zero)
			{
				// Call Update only while NeedsUpdate is true, because in the other cases the delay
				// function may be null. A delay of zero is fetched again on every update, so the
				// sound is never replayed.
				m_currentDelay = m_getDelayFunction();
				return;
			}

			// For example, a 2 second delay at 16 ms per update replays the sound after 125
			// updates.
			m_currentDelay -= gameTime.ElapsedGameTime;
			if (m_currentDelay.TotalMilliseconds > 0)
				return;

			m_emitter.Play(m_sound);
			// Resetting to zero makes the next idle update fetch a fresh delay.
			m_currentDelay = TimeSpan.Zero;
		}
	}
}
