/*
 * Declares the twelve routed commands that carry a float amount, one for each move, rotate and
 * turn method of MovableObject. Each one is named by a string loaded from ResourceStrings, and
 * MovementCommands is its owner type. All twelve use the Waterfall routing strategy and
 * HierarchyRange.Self.
 */
using System.Diagnostics.CodeAnalysis;
using CYVEREX.Framework.Commands;

namespace CYVEREX.Framework
{
    public static class MovementCommands
    {
        /// <summary>
        /// The integer is the key handed to ResourceStrings.LoadString for the command's name. Each
        /// command here uses its own key.
        /// </summary>
        public static readonly RoutedCommand<float> MoveBackwardsCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829511), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> MoveDownCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829531), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> MoveForwardCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829484), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> MoveLeftCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829502), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> MoveRightCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829451), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> MoveUpCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829467), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        /// <summary>
        /// The rotate commands carry an angle and the move commands carry a distance, matching the
        /// float parameters of the MovableObject methods of the same names.
        /// </summary>
        public static readonly RoutedCommand<float> RotateClockwiseCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829674), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> RotateCounterclockwiseCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829696), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);

        /// <summary>
        /// The attribute applies only to the field directly below it and silences the naming rule
        /// for "TurnDown".
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "TurnDown", Justification = "Not a single word.")]
        public static readonly RoutedCommand<float> TurnDownCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829659), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);

        /// <summary>
        /// The turn commands share the owner type, routing strategy and range of the move commands,
        /// so changing the routing for one group leaves the others as they are.
        /// </summary>
        public static readonly RoutedCommand<float> TurnLeftCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829612), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        public static readonly RoutedCommand<float> TurnRightCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829625), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
        /// <summary>
        /// Being static readonly, each command is created once, when the class is first used, and
        /// the same instance is shared by every caller.
        /// </summary>
        public static readonly RoutedCommand<float> TurnUpCommand = new RoutedCommand<float>(ResourceStrings.LoadString(-998829577), typeof(MovementCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Self);
    }
}
