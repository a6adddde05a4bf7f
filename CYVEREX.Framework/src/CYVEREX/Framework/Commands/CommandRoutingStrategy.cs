/*
 * The routing choices for a command: direct, waterfall or bubble.
 */
namespace CYVEREX.Framework.Commands
{
    public enum CommandRoutingStrategy
    {
        Direct,

        Waterfall,

        Bubble
    }
}
