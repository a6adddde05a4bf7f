/*
 * Exposes a device's current state, typed by the generic parameter.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Input.States
{
    public interface IDeviceState<TState>
    {
        TState CurrentState { get; }

    }
}
