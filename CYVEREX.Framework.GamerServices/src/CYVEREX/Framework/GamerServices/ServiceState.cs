/*
 * Six named states a gamer service can be in, from not synchronized to disabled.
 */
using CYVEREX.Framework;

namespace CYVEREX.Framework.GamerServices
{
    public enum ServiceState
    {
        NotSynchronized,
        Ready,
        WaitingForServerResponse,
        Failed,
        NotSignedIn,
        Disabled
    }
}
