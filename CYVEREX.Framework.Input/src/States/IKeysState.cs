/*
 * Exposes the type of the keys a state covers.
 */
using System;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Input.States
{
    public interface IKeysState
    {
        Type KeysType { get; }
    }
}
