using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Audio
{
	/// <summary>
	/// An interface for a service that manages sound effect categories like
	/// music and (game) sounds. It is required for our audio services.
	/// </summary>
	public interface IAudioService
	{
		/// <summary>
		/// Gets the collection of sound effect categories.
		/// </summary>
		/// <value>
		/// The sound effect categories.
		/// </value>
		[NotNull]
		SoundEffectCategoryCollection SoundEffectCategories { get; }
	}
}
