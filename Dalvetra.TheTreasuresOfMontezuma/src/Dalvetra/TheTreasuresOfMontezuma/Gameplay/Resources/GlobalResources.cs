namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Holds the culture and the <see cref="System.Resources.ResourceManager" /> the game's strings are looked up with. The
    /// game sets both from <c>ResourceAccessor</c> when it starts.
    /// </summary>
    public static class GlobalResources
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the culture of the resource lookups.
        /// </summary>
        /// <value>The culture, or <see langword="null" /> for the current UI culture.</value>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets or sets the resource manager of the game's strings.
        /// </summary>
        /// <value>The resource manager.</value>
        public static ResourceManager ResourceManager { get; set; }

        #endregion
    }
}
