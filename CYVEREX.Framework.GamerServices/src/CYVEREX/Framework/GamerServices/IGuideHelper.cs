namespace CYVEREX.Framework.GamerServices
{
    using System.Collections.Generic;
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Interface for a guide helper class.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public interface IGuideHelper
    {
        /// <summary>
        /// Gets a value indicating whether the Guide UI is either currently visible or transitioning to becoming visible or invisible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        bool IsVisible { get; }

        /// <summary>
        /// Shows the marketplace ui.
        /// </summary>
        void ShowMarketplace();

        /// <summary>
        /// Shows an overlay of title specified message using any number of buttons.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="text">
        /// The message box message text.
        /// </param>
        /// <param name="buttons">
        /// A collection of possible response button strings.
        /// </param>
        void ShowMessageBox([NotNull] string title, [NotNull] string text, [NotNull] IEnumerable<string> buttons);

        /// <summary>
        /// Shows an overlay of title specified message using any number of buttons and invokes the given callback when complete.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="text">
        /// The message box message text.
        /// </param>
        /// <param name="buttons">
        /// A collection of possible response button strings.
        /// </param>
        /// <param name="callback">
        /// The delegate for the callback.
        /// </param>
        void ShowMessageBox([NotNull] string title, [NotNull] string text, [NotNull] IEnumerable<string> buttons, [NotNull] ShowMessageBoxCallback callback);

        /// <summary>
        /// Shows an overlay of title specified message using any number of buttons with the given MessageBoxIcon and invokes the given callback when complete.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="text">
        /// The message box message text.
        /// </param>
        /// <param name="buttons">
        /// A collection of possible response button strings.
        /// </param>
        /// <param name="callback">
        /// The delegate for the callback.
        /// </param>
        /// <param name="messageBoxIcon">
        /// The icon to show inside the message box.
        /// </param>
        void ShowMessageBox([NotNull] string title, [NotNull] string text, [NotNull] IEnumerable<string> buttons, [CanBeNull] ShowMessageBoxCallback callback, MessageBoxIcon messageBoxIcon);

        /// <summary>
        /// Shows an overlay of title specified message using any number of buttons with the given MessageBoxIcon, focus button index, and invokes the given callback when complete.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="text">
        /// The message box message text.
        /// </param>
        /// <param name="buttons">
        /// A collection of possible response button strings.
        /// </param>
        /// <param name="callback">
        /// The delegate for the callback.
        /// </param>
        /// <param name="messageBoxIcon">
        /// The icon to show inside the message box.
        /// </param>
        /// <param name="focusButton">
        /// The index of the button to focus initially on.
        /// </param>
        void ShowMessageBox([NotNull] string title, [NotNull] string text, [NotNull] IEnumerable<string> buttons, [CanBeNull] ShowMessageBoxCallback callback, MessageBoxIcon messageBoxIcon, int focusButton);

        /// <summary>
        /// Shows an overlay of title specified message using any number of buttons with the given MessageBoxIcon, focus button index, and input, and invokes the given callback when complete.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="text">
        /// The message box message text.
        /// </param>
        /// <param name="buttons">
        /// A collection of possible response button strings.
        /// </param>
        /// <param name="callback">
        /// The delegate for the callback.
        /// </param>
        /// <param name="messageBoxIcon">
        /// The icon to show inside the message box.
        /// </param>
        /// <param name="focusButton">
        /// The index of the button to focus initially on.
        /// </param>
        /// <param name="state">
        /// State for opaque client to pass to callback.
        /// </param>
        void ShowMessageBox([NotNull] string title, [NotNull] string text, [NotNull] IEnumerable<string> buttons, [CanBeNull] ShowMessageBoxCallback callback, MessageBoxIcon messageBoxIcon, int focusButton, [CanBeNull] object state);

        /// <summary>
        /// Shows an overlay of title update message box.
        /// </summary>
        /// <param name="callback">
        /// The callback to use.
        /// </param>
        void ShowTitleUpdateMessageBox([CanBeNull] System.Action callback);

        /// <summary>
        /// Shows an overlay of virtual keyboard input dialog on the PC or soft input panel on the phone or device.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="description">
        /// The message box description text.
        /// </param>
        /// <param name="defaultText">
        /// The default user input text.
        /// </param>
        /// <param name="callback">
        /// The delegate for the callback.
        /// </param>
        void ShowKeyboardInput([NotNull] string title, [NotNull] string description, [NotNull] string defaultText, [NotNull] ShowKeyboardInputCallback callback);

        /// <summary>
        /// Shows an overlay of virtual keyboard input dialog on the PC or soft input panel on the phone or device.
        /// </summary>
        /// <param name="title">
        /// The message box title text.
        /// </param>
        /// <param name="description">
        /// The message box description text.
        /// </param>
        /// <param name="defaultText">
        /// The default user input text.
        /// </param>
        /// <param name="callback">
        /// The delegate for the callback.
        /// </param>
        /// <param name="state">
        /// State for opaque client to pass to callback.
        /// </param>
        void ShowKeyboardInput([NotNull] string title, [NotNull] string description, [NotNull] string defaultText, [NotNull] ShowKeyboardInputCallback callback, [CanBeNull] object state);
    }
}
