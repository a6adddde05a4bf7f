/*
 * Declares an axis state that reports its axis type and refreshes itself from the game time.
 */
using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;

using System;

namespace CYVEREX.Framework.Input.States
{
    public interface IAxisState
    {
        Type AxisType { get; }

        void UpdateState([NotNull] GameTime gameTime);
    }
}
