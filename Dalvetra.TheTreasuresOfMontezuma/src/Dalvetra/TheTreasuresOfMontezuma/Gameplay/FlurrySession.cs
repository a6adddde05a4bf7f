namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// The game's analytics session. With no analytics service to reach, each event is recorded
    /// with <see cref="Trace" /> under the <see cref="Category" /> category.
    /// </summary>
    public static class FlurrySession
    {
        #region Constants

        /// <summary>
        /// The trace category of the recorded events.
        /// </summary>
        public const string Category = "FlurrySession";

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the session; the game calls it on start and on every activation.
        /// </summary>
        public static void Start()
        {
            Record("SessionStarted");
        }

        /// <summary>
        /// Records that the game was bought.
        /// </summary>
        public static void LogGamePurchasedEvent()
        {
            Record("GamePurchased");
        }

        /// <summary>
        /// Records an error thrown while the game was drawn.
        /// </summary>
        /// <param name="exception">The error.</param>
        public static void LogGameRenderError(Exception exception)
        {
            Record("GameRenderError", exception);
        }

        /// <summary>
        /// Records an error thrown while the game was updated.
        /// </summary>
        /// <param name="exception">The error.</param>
        public static void LogGameUpdateError(Exception exception)
        {
            Record("GameUpdateError", exception);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Records an event. It never throws: the game logs its errors from inside <c>catch</c> blocks,
        /// where a new exception would replace the one being counted.
        /// </summary>
        /// <param name="eventName">The name of the event.</param>
        /// <param name="exception">The error of the event, if any.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Recording must not throw.")]
        private static void Record(string eventName, Exception exception = null)
        {
            try
            {
                string message = exception == null
                    ? eventName
                    : string.Format(CultureInfo.InvariantCulture, "{0}: {1}", eventName, exception);
                Trace.WriteLine(message, Category);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
