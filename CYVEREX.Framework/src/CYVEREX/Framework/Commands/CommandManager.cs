/*
 * Runs routed commands. ExecuteCommand resets the command's shared preview and executed argument
 * objects and records the command as executing. It then dispatches on the routing strategy: Direct
 * raises only the target's binding, Waterfall hands off to the target's binding to route down
 * through its children, and Bubble climbs from the target through its parents. Afterwards the
 * arguments are cleared and the executing command is reset to null. Every binding that deferred a
 * change during the route is then initialized and the queue emptied. The result is the Handled
 * flag the route left.
 */
using System.Collections.Generic;
using System.Globalization;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Commands
{
    public static class CommandManager
    {
        /// <summary>
        /// Filled by CommandBinding.Register while a command runs and drained at the end of
        /// ExecuteCommand.
        /// </summary>
        internal static readonly List<IInitializer> pendingBindings = new List<IInitializer>();
        /// <summary>
        /// Non-null only while ExecuteCommand is routing. Bindings compare against it to decide
        /// whether to defer changes.
        /// </summary>
        private static RoutedCommandBase executedCommand;

        [UsedImplicitly, CanBeNull]
        public static RoutedCommandBase ExecutedCommand
        {
            get
            {
                return executedCommand;
            }
        }

        private static void SetExecutedCommand( RoutedCommandBase value )
        {
            executedCommand = value;
        }

        public static bool ExecuteCommand<TParameter>( [NotNull] RoutedCommand<TParameter> command, [NotNull] GameEntity target, TParameter parameter )
        {
            // A target that is not in game throws before any argument or binding state is touched.
            if( target.IsInGame == false )
            {
                throw new System.InvalidOperationException( ResourceStrings.LoadString( -998828726 ) );
            }

            ExecutedEventArgs<TParameter> executedEv = command.ExecutedArgs;
            executedEv.Handled = false;
            executedEv.SetOriginalTarget( target );
            executedEv.Parameter = parameter;

            PreviewExecutedEventArgs<TParameter> previewExecutedEv = command.PreviewArgs;
            previewExecutedEv.ContinueRouting = true;
            previewExecutedEv.SetOriginalTarget( target );
            previewExecutedEv.Parameter = parameter;

            bool handled = false;

            // Set before routing, so handlers added or removed by this command's own handlers are
            // deferred instead of changing bindings mid-route.
            SetExecutedCommand( command );

            // A strategy value not listed here routes nowhere and returns false.
            switch( command.RoutingStrategy )
            {
                case CommandRoutingStrategy.Direct:
                    handled = ExecuteDirect( target, previewExecutedEv, executedEv );
                    break;
                case CommandRoutingStrategy.Waterfall:
                    handled = ExecuteWaterfall( command, target, parameter );
                    break;
                case CommandRoutingStrategy.Bubble:
                    handled = ExecuteBubble( target, previewExecutedEv, executedEv, true );
                    break;
            }

            executedEv.ClearState();
            previewExecutedEv.ClearState();

            SetExecutedCommand( null );

            if( pendingBindings.Count > 0 )
            {
                for( int i = 0; i < pendingBindings.Count; i++ )
                {
                    pendingBindings[ i ].Initialize();
                }

                pendingBindings.Clear();
            }

            return handled;
        }

        /// <summary>
        /// Consults only the target entity's own binding, and only when it is active. The preview
        /// may change Parameter, which is copied to the executed arguments before Executed is
        /// raised. A stopped preview skips Executed.
        /// </summary>
        private static bool ExecuteDirect<T>( [NotNull] GameEntity entity, [NotNull] PreviewExecutedEventArgs<T> previewExecutedEv, [NotNull] ExecutedEventArgs<T> executedEv )
        {
            executedEv.SetTarget( entity );
            previewExecutedEv.SetTarget( entity );

            CommandBinding<T> commandBinding = entity.GetCommandBinding( executedEv.Command );
            if( commandBinding != null && commandBinding.IsActive() )
            {
                commandBinding.RaisePreviewExecuted( previewExecutedEv );
                executedEv.Parameter = previewExecutedEv.Parameter;
                if( previewExecutedEv.ContinueRouting )
                {
                    commandBinding.RaiseExecuted( executedEv );
                }
            }

            return executedEv.Handled;
        }

        /// <summary>
        /// Waterfall needs a binding on the target itself to start from, active or not. Without
        /// one, an InvalidOperationException is thrown.
        /// </summary>
        private static bool ExecuteWaterfall<TParameter>( [NotNull] RoutedCommand<TParameter> command, [NotNull] GameEntity entity, TParameter parameter )
        {
            CommandBinding<TParameter> commandBinding = entity.GetCommandBinding( command );

            if( commandBinding == null )
            {
                throw new System.InvalidOperationException( string.Format( CultureInfo.InvariantCulture, ResourceStrings.LoadString( -998828907 ), entity, command ) );
            }

            return commandBinding.Execute( parameter );
        }

        /// <summary>
        /// Visits target, then successive Parent entities, until a handler sets Handled, a preview
        /// stops routing, or the chain ends. Unlike waterfall, a stopped preview ends the whole
        /// route.
        /// </summary>
        private static bool ExecuteBubble<T>( [NotNull] GameEntity entity, [NotNull] PreviewExecutedEventArgs<T> previewExecutedEv, [NotNull] ExecutedEventArgs<T> executedEv, bool recursive )
        {
            executedEv.SetTarget( entity );
            previewExecutedEv.SetTarget( entity );

            CommandBinding<T> commandBinding = entity.GetCommandBinding( executedEv.Command );
            if( commandBinding != null && commandBinding.IsActive() )
            {
                commandBinding.RaisePreviewExecuted( previewExecutedEv );
                // Parameter is copied in both directions, so a change made by any handler reaches
                // the next handler and the next entity up.
                executedEv.Parameter = previewExecutedEv.Parameter;
                if( previewExecutedEv.ContinueRouting == false )
                {
                    return executedEv.Handled;
                }

                commandBinding.RaiseExecuted( executedEv );
                previewExecutedEv.Parameter = executedEv.Parameter;
            }

            GameEntity entityParent = entity.Parent;

            // Range limits the climb only at GameObject entities. Self stops here, SelfAndChildren
            // visits the parent with recursive false so the climb ends there, and any other range
            // continues. Example: GameObject G under P under Q with SelfAndChildren visits G and P
            // but not Q.
            if( recursive && executedEv.Handled == false && entityParent != null )
            {
                if( entity is GameObject )
                {
                    if( executedEv.Command.Range == HierarchyRange.Self )
                    {
                        return executedEv.Handled;
                    }
                    if( executedEv.Command.Range == HierarchyRange.SelfAndChildren )
                    {
                        return ExecuteBubble( entityParent, previewExecutedEv, executedEv, false );
                    }
                }

                return ExecuteBubble( entityParent, previewExecutedEv, executedEv, true );
            }

            return executedEv.Handled;
        }
    }
}
