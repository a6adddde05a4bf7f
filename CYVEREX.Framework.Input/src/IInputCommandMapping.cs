/*
 * Describes a gesture-to-command mapping that counts its users, can create or remove a gesture
 * monitor on an input device, clears its state, and is updated with the game time and a list of
 * game entities.
 */
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

using Microsoft.Xna.Framework;

using System.Collections.Generic;

using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input.Gestures;

namespace CYVEREX.Framework.Input
{
    public interface IInputCommandMapping
    {
        InputGesture Gesture { get; }

        bool IsNotUsed { get; }

        bool HasGestureMonitor { get; }

        void ClearState();

        void CreateGestureMonitor([NotNull] InputDevice inputDevice);

        void DecrementUsage();

        void IncrementUsage();

        void RemoveGestureMonitor();

        void Update([NotNull] GameTime gameTime,
            [NotNull] IList<GameEntity> gameEntities);
    }
}
