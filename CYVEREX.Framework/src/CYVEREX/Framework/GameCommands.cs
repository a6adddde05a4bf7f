namespace CYVEREX.Framework
{
    #region Using Directives

    using Microsoft.Xna.Framework;

    using CYVEREX.Framework.Commands;
    using CYVEREX.Framework.Hierarchy;

    #endregion

    /// <summary>
    /// The routed commands of the game loop.
    /// </summary>
    public static class GameCommands
    {
        #region Static Fields

        /// <summary>
        /// Runs once per frame on each scene (SceneManager.Update) and flows down through every binding below it; a preview
        /// handler that stops routing skips the entities below its own.
        /// </summary>
        public static readonly RoutedCommand<GameTime> UpdateCommand = new RoutedCommand<GameTime>(
            "UpdateCommand", typeof(GameCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.SelfAndDescendants);

        /// <summary>
        /// Tells an intersecting object that another one overlaps it (IntersectionDetection); the parameter is the other
        /// object.
        /// </summary>
        public static readonly RoutedCommand<GameObject> HandleIntersectionCommand = new RoutedCommand<GameObject>(
            "HandleIntersectionCommand", typeof(GameCommands), CommandRoutingStrategy.Direct, HierarchyRange.Self);

        #endregion
    }
}
