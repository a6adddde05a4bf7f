namespace CYVEREX.Framework.Audio
{
	/// <summary>
	/// Defines the mode of playback for a <see cref="SoundPlayback"/> object.
	/// </summary>
	public enum SoundPlaybackMode
	{
		/// <summary>
		/// Plays the sound of the sound effect.
		/// </summary>
		Playback = 0,
		/// <summary>
		/// Plays the sound (sound effect supplied to <see cref="SoundEmitter.Play"/>) when the
		/// <see cref="SoundPlayback.Play"/> is called on the playback to play.
		/// <para>
		/// When your game enters the main menu music for example can be played. If you want to stop
		/// this music as soon as the game gets started you can use <see cref="SoundPlayback.Play"/>
		/// on a playback using <see cref="SoundPlaybackMode.StopSound"/>.
		/// </para>
		/// </summary>
		StartPlayingSound = 1,
		/// <summary>
		/// Stops the sound of the sound effect.
		/// </summary>
		StopSound = 2
	}
}
