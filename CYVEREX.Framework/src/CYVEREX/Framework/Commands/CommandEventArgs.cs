/*
 * Base for the per-command argument objects. It holds the command, the entity a route started from
 * and the entity currently being visited. Waterfall routing writes the current target directly
 * through the internal field, while Direct and Bubble routing use SetTarget. ClearState drops both
 * entity references when a route ends, and derived arguments extend it.
 */
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Commands
{
    public abstract class CommandEventArgs : System.EventArgs
    {
        [NotNull]
        private readonly RoutedCommandBase commandBase;
        private GameEntity originalTarget;
        internal GameEntity currentTarget;

        protected CommandEventArgs( [NotNull] RoutedCommandBase command )
        {
            commandBase = command;
        }

        [NotNull, UsedImplicitly]
        public RoutedCommandBase CommandBase
        {
            get
            {
                return commandBase;
            }
        }

        [NotNull, UsedImplicitly]
        public GameEntity OriginalTarget
        {
            get
            {
                return originalTarget;
            }
        }

        internal void SetOriginalTarget( GameEntity value )
        {
            originalTarget = value;
        }

        [UsedImplicitly]
        [NotNull]
        public GameEntity Target
        {
            get
            {
                return currentTarget;
            }
        }

        internal void SetTarget( GameEntity value )
        {
            currentTarget = value;
        }

        internal virtual void ClearState()
        {
            currentTarget = null;
            originalTarget = null;
        }
    }
}
