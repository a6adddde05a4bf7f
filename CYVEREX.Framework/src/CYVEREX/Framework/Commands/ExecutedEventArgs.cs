/*
 * Executed-phase arguments for one routed command, carrying the typed command, a Handled flag and
 * the parameter. Handled is backed by the internal isHandled field, which binding routing reads
 * and resets directly. ClearState also resets Parameter to its default, so the command's reused
 * argument object keeps no parameter between executions.
 */
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Commands
{
    public sealed class ExecutedEventArgs<TParameter> : CommandEventArgs
    {
        [NotNull]
        private readonly RoutedCommand<TParameter> routedCommand;
        internal bool isHandled;
        private TParameter parameter;

        internal ExecutedEventArgs( [NotNull] RoutedCommand<TParameter> command )
            : base( command )
        {
            routedCommand = command;
        }

        [NotNull, UsedImplicitly]
        public RoutedCommand<TParameter> Command
        {
            get
            {
                return routedCommand;
            }
        }

        [UsedImplicitly]
        public bool Handled
        {
            get
            {
                return isHandled;
            }
            set
            {
                isHandled = value;
            }
        }

        [UsedImplicitly]
        public TParameter Parameter
        {
            get
            {
                return parameter;
            }
            // Handlers can change it. Direct and Bubble routing copy the value between these
            // arguments and the preview arguments.
            set
            {
                parameter = value;
            }
        }

        internal override void ClearState()
        {
            base.ClearState();

            Parameter = default( TParameter );
        }
    }
}
