// Stand-in for Microsoft.Xna.Framework.GamerServices.GameUpdateRequiredException (XNA 4, not in MonoGame): the
// exception that says a title update is needed before the gamer services can be used. The project throws and catches it.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;

    /// <summary>
    /// Thrown when the game must be updated before a gamer service can be used.
    /// </summary>
    public class GameUpdateRequiredException : Exception
    {
        public GameUpdateRequiredException(string message)
            : base(message)
        {
        }
    }
}
