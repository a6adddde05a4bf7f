// Stand-in for Microsoft.Xna.Framework.GamerServices.Guide and MessageBoxIcon (XNA 4's system dialogs and licence state,
// which MonoGame does not have). Only the members the project calls. There is no system UI here: a message box or the
// on-screen keyboard completes at once as if the user closed it, and the marketplace does not open.
// IsTrialMode answers trial (unpaid); only a test's own call to SimulateTrialMode may change that.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines the icon shown in a message box.
    /// </summary>
    public enum MessageBoxIcon
    {
        None,
        Alert
    }

    /// <summary>
    /// The system dialogs (message box, keyboard, marketplace) and the licence state of the game.
    /// </summary>
    public static class Guide
    {
        private static bool simulateTrialMode = true;

        /// <summary>
        /// Gets whether a system dialog is shown. None ever stays open here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the game runs as an unpaid trial. There is no store to buy from, so it does unless
        /// <see cref="SimulateTrialMode"/> was set to false.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>
        /// Gets or sets the trial state that <see cref="IsTrialMode"/> reports (true, unpaid, at start). For tests only.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        /// <summary>
        /// Starts a message box; it completes at once as if the user closed it.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(callback, state);
        }

        /// <summary>
        /// Ends a message box: null, as no button was pressed.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }

        /// <summary>
        /// Starts the on-screen keyboard; it completes at once as if the user cancelled it.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Complete(callback, state);
        }

        /// <summary>
        /// Ends the on-screen keyboard: null, as the input was cancelled.
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return null;
        }

        /// <summary>
        /// Would open the game's marketplace page; there is no marketplace here.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
