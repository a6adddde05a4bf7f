namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using CYVEREX.Framework.Audio.Content;
    using CYVEREX.Framework.Render.Content;

    /// <summary>
    /// The catalogue of the game's content: each item names a folder and an asset under the content
    /// root (<see cref="Resources.NameProvider.RootDirectory" />), for the neutral culture.
    /// </summary>
    public static class Content
    {
        /// <summary>
        /// The content of the user interface.
        /// </summary>
        public static class UI
        {
            /// <summary>
            /// The fonts.
            /// </summary>
            public static class Fonts
            {
                /// <summary>
                /// The main font, the default font of labels.
                /// </summary>
                public static readonly SpriteFontContentItem Main = new SpriteFontContentItem("UI/Fonts", "Main", null);
            }

            /// <summary>
            /// The sprites shared by the screens.
            /// </summary>
            public static class Common
            {
                /// <summary>
                /// The button sprites.
                /// </summary>
                public static class Buttons
                {
                    /// <summary>
                    /// The green button, the default skin of buttons.
                    /// </summary>
                    public static readonly SpriteContentItem Green = new SpriteContentItem("UI/Common/Buttons", "Green", null);
                }
            }
        }

        /// <summary>
        /// The sound effects.
        /// </summary>
        public static class SoundEffects
        {
            /// <summary>
            /// The sound effects of the user interface.
            /// </summary>
            public static class UI
            {
                /// <summary>
                /// The click of a button, the default click sound of text buttons.
                /// </summary>
                public static readonly SoundContentItem ButtonClick = new SoundContentItem("SoundEffects/UI", "ButtonClick", null);
            }
        }
    }
}
