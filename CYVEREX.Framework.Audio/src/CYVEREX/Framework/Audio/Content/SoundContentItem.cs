namespace CYVEREX.Framework.Audio.Content
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Content;

    #endregion

    /// <summary>
    /// Represents a game content item of a <see cref="Sound"/>.
    /// </summary>
    public class SoundContentItem : ContentItem<Sound>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundContentItem"/> class.
        /// </summary>
        /// <param name="folder">The content folder.</param>
        /// <param name="name">The name of content item.</param>
        /// <param name="cultureName">The culture name; <c>null</c> or empty for the neutral culture.</param>
        public SoundContentItem([NotNull] string folder, [NotNull] string name, [CanBeNull] string cultureName)
            : base(folder, name, cultureName)
        {
        }
    }
}
