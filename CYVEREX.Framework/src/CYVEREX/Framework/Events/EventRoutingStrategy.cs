namespace CYVEREX.Framework.Events
{
    /// <summary>
    ///   Defines the strategy according to which an event should be routed through subscribers.
    /// </summary>
    public enum EventRoutingStrategy
    {
        /// <summary>
        ///   Event handlers are resolved going down - from parents to children.
        /// </summary>
        Tunnel,

        /// <summary>
        ///   Event handlers are resolved going up - from children to parents.
        /// </summary>
        Bubble,

        /// <summary>
        ///   Event handlers are resolved in a very direct way - for every receiver
        ///   in the receivers list subscriber's callback will be used (if any),
        ///   without any unexpected behavior.
        /// </summary>
        Direct
    }
}
