namespace CYVEREX.Framework.Events
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// A routed event: how it travels through the entity hierarchy and how far.
    /// </summary>
    public sealed class RoutedEvent
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutedEvent"/> class.
        /// </summary>
        /// <param name="routingStrategy">The routing strategy.</param>
        /// <param name="range">The range of the routing.</param>
        public RoutedEvent(EventRoutingStrategy routingStrategy, HierarchyRange range)
        {
            this.RoutingStrategy = routingStrategy;
            this.Range = range;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the range of the routing.
        /// </summary>
        public HierarchyRange Range { get; }

        /// <summary>
        /// Gets the routing strategy.
        /// </summary>
        public EventRoutingStrategy RoutingStrategy { get; }

        #endregion
    }
}
