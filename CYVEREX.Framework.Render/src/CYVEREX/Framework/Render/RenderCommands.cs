using CYVEREX.Framework.Commands;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Render
{
    /// <summary>Static class containing core rendering commands.</summary>
    [PublicAPI]
    public static class RenderCommands
    {
        /// <summary>
        /// Represents the render command.
        /// </summary>
        public static readonly RoutedCommand<GameTime> RenderCommand = new RoutedCommand<GameTime>("RenderCommand", typeof(RenderCommands), CommandRoutingStrategy.Waterfall, HierarchyRange.Descendants);
    }
}
