/*
 * Declares how a player's input configurations are added or removed, each one a notifying
 * collection of command mappings keyed by an arbitrary id object, and how game entities are
 * registered or unregistered as listeners of one configuration.
 */
using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;


using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Events;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input.States;

namespace CYVEREX.Framework.Input
{
    public interface IInputManager
    {
        void AddInputConfiguration(PlayerIndex playerIndex,
            [NotNull] object inputConfigurationId,
            [NotNull] INotifyCollection<IInputCommandMapping> inputCommandMappings);

        void AddInputListener(PlayerIndex playerIndex,
            [NotNull] object inputConfigurationId,
            [NotNull] GameEntity gameEntity);

        void RemoveInputConfiguration(PlayerIndex playerIndex,
            [NotNull] object inputConfigurationId);

        void RemoveInputListener(PlayerIndex playerIndex,
            [NotNull] object inputConfigurationId,
            [NotNull] GameEntity gameEntity);
    }
}
