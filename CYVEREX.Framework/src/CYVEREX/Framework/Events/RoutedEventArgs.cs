namespace CYVEREX.Framework.Events
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    using CYVEREX.Framework.Hierarchy;

    #endregion

    /// <summary>
    /// The data of a routed event as it travels through the entity hierarchy.
    /// </summary>
    public class RoutedEventArgs : EventArgs
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutedEventArgs"/> class.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        public RoutedEventArgs([NotNull] RoutedEvent routedEvent)
        {
            Validate.ArgumentNotNull(routedEvent, "routedEvent");
            this.RoutedEvent = routedEvent;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the entity whose handlers are being called.
        /// </summary>
        [CanBeNull]
        public GameEntity CurrentTarget { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the event is handled; a handled event travels no further.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Gets the routed event.
        /// </summary>
        [NotNull]
        public RoutedEvent RoutedEvent { get; }

        /// <summary>
        /// Gets the entity the event was raised on.
        /// </summary>
        [CanBeNull]
        public GameEntity Sender { get; private set; }

        #endregion

        #region Internal Methods

        internal void SetCurrentTarget([NotNull] GameEntity target)
        {
            this.CurrentTarget = target;
        }

        internal void SetSender([NotNull] GameEntity sender)
        {
            this.Sender = sender;
        }

        #endregion
    }
}
