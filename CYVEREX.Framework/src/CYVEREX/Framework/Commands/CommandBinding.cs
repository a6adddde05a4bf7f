/*
 * Binds one routed command to one game entity and holds that entity's preview and executed
 * handlers. For waterfall routing, it also holds the links that carry the command down the entity
 * tree. Each binding knows its nearest ancestor binding for the same command. Its childBindings
 * list holds the nearest active bindings below it, which SetActive, AttachToParent and
 * DetachFromParent keep current in ancestors up to the first active one. UpdateDelegates picks one
 * routing delegate from the handlers present and whether children exist, and Execute runs it.
 * Handler or IsEnabled changes made while CommandManager runs this same command are queued through
 * Register and applied by Initialize once the route ends.
 */
using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using TalriTia.Net.Extensions;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Commands
{
    /// <summary>
    /// Non-generic base, so code that does not know the parameter type, such as
    /// CommandManagerEventArgs, can hold a binding and enable, attach, detach or dispose it.
    /// </summary>
    public abstract class CommandBinding : IDisposable
    {
        public abstract bool IsEnabled { get; set; }

        internal abstract void AttachToParent();
        internal abstract void DetachFromParent();

        protected abstract void Dispose( bool disposing );

        public void Dispose()
        {
            Dispose( true );

            GC.SuppressFinalize( this );
        }
    }

    public sealed class CommandBinding<TParameter> : CommandBinding, IInitializer
    {
        private readonly RoutedCommand<TParameter> routedCommand;
        /// <summary>
        /// Twelve routing delegates, six returning bool and six void, are created once in the
        /// constructor. UpdateDelegates then only swaps references and does not allocate a new
        /// delegate on each handler or child change.
        /// </summary>
        private readonly Func<bool> previewChildrenExecutedCanExecute;
        private readonly Func<bool> executedWithPreviewCanExecute;
        private readonly Func<bool> previewChildrenCanExecute;
        private readonly Func<bool> previewCanExecute;
        private readonly Func<bool> childrenExecutedCanExecute;
        private readonly Func<bool> executedCanExecute;
        private readonly Action previewChildrenExecutedAction;
        private readonly Action previewExecutedAction;
        private readonly Action previewChildrenAction;
        private readonly Action previewAction;
        private readonly Action childrenExecutedAction;
        private readonly Action executedAction;
        /// <summary>
        /// Active bindings below this one for the same command with no other active binding between
        /// them. Inactive bindings keep the list too, so a change of state can hand it to or take
        /// it from the ancestors. Example: for Root(active) &gt; A &gt; B &gt; C(active), Root, A
        /// and B each list C.
        /// </summary>
        private readonly List<CommandBinding<TParameter>> childBindings = new List<CommandBinding<TParameter>>();
        /// <summary>
        /// Routing delegate chosen by UpdateDelegates. activeCanExecute is written only when the
        /// command has BreakIfHandled and activeAction only when it does not; either is null when
        /// neither handler is present.
        /// </summary>
        private Func<bool> activeCanExecute;
        private Action activeAction;
        [CanBeNull]
        private CommandBinding<TParameter> parentBinding;
        private bool enabled = true;
        private EventHandler<ExecutedEventArgs<TParameter>> executedHandler;
        /// <summary>
        /// Set by RefreshActive. True only when the binding is enabled and has at least one
        /// handler.
        /// </summary>
        private bool isActive;
        private bool isDisposed;
        private GameEntity owner;
        private EventHandler<PreviewExecutedEventArgs<TParameter>> previewExecutedHandler;
        /// <summary>
        /// Keeps this binding from being queued twice in CommandManager.pendingBindings during one
        /// execution. Initialize resets it.
        /// </summary>
        private bool isRegistered;

        internal CommandBinding( [NotNull] RoutedCommand<TParameter> command, [NotNull] GameEntity entity )
        {
            routedCommand = command;
            owner = entity;

            CommandRoutingStrategy routingStrategy = command.RoutingStrategy;

            // Only waterfall bindings use the routing delegates. Direct and Bubble routing raise
            // the handlers through RaisePreviewExecuted and RaiseExecuted, so for those commands
            // the delegate fields stay null.
            if( routingStrategy != CommandRoutingStrategy.Waterfall )
            {
                return;
            }

            // No handler is attached yet, so UpdateDelegates selects null here even though the
            // delegate fields below are still unassigned.
            UpdateDelegates();

            previewChildrenExecutedCanExecute = EvaluatePreviewChildrenExecuted;
            executedWithPreviewCanExecute = EvaluateExecutedWithPreview;
            previewChildrenCanExecute = EvaluatePreviewChildren;
            previewCanExecute = EvaluatePreviewOnly;
            childrenExecutedCanExecute = EvaluateChildrenExecuted;
            executedCanExecute = EvaluateExecuted;
            previewChildrenExecutedAction = PreviewChildrenExecuted;
            previewExecutedAction = PreviewThenExecuted;
            previewChildrenAction = PreviewThenChildren;
            previewAction = PreviewOnly;
            childrenExecutedAction = ChildrenThenExecuted;
            executedAction = ExecutedOnly;
        }

        public event EventHandler<ExecutedEventArgs<TParameter>> Executed
        {
            add
            {
                executedHandler += value;

                // While CommandManager is routing this same command, the active state, the
                // ancestors' lists and the routing delegate are left untouched. Register queues
                // the binding instead, and Initialize applies the change after the route ends.
                if( ReferenceEquals( CommandManager.ExecutedCommand, routedCommand ) )
                {
                    Register();
                }
                else
                {
                    // Adding the first handler can activate the binding, which inserts it into its
                    // ancestors' child lists. UpdateDelegates then reselects this binding's own
                    // delegate for the new handler set.
                    RefreshActive();
                    UpdateDelegates();
                }
            }
            remove
            {
                executedHandler -= value;

                if( ReferenceEquals( CommandManager.ExecutedCommand, routedCommand ) )
                {
                    Register();
                }
                else
                {
                    RefreshActive();
                    UpdateDelegates();
                }
            }
        }

        /// <summary>
        /// Same deferral and refresh as Executed. A preview handler on its own is enough to make
        /// the binding active.
        /// </summary>
        public event EventHandler<PreviewExecutedEventArgs<TParameter>> PreviewExecuted
        {
            add
            {
                previewExecutedHandler += value;

                if( ReferenceEquals( CommandManager.ExecutedCommand, routedCommand ) )
                {
                    Register();
                }
                else
                {
                    RefreshActive();
                    UpdateDelegates();
                }
            }
            remove
            {
                previewExecutedHandler -= value;

                if( ReferenceEquals( CommandManager.ExecutedCommand, routedCommand ) )
                {
                    Register();
                }
                else
                {
                    RefreshActive();
                    UpdateDelegates();
                }
            }
        }

        /// <summary>
        /// Shared do-nothing handlers that Register installs in place of a missing handler during
        /// execution. The routing delegates call the handler fields without null checks, so a
        /// handler removed mid-route would otherwise leave a null to be invoked.
        /// </summary>
        private static readonly EventHandler<PreviewExecutedEventArgs<TParameter>> noOpPreviewExecutedHandler = OnNoOpPreviewExecuted;
        private static readonly EventHandler<ExecutedEventArgs<TParameter>> noOpExecutedHandler = OnNoOpExecuted;

        [NotNull]
        [UsedImplicitly]
        public RoutedCommand<TParameter> Command
        {
            get
            {
                return routedCommand;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // An unchanged value returns here, so nothing is registered and no ancestor is
                // updated.
                if( enabled == value )
                {
                    return;
                }

                enabled = value;

                if( ReferenceEquals( CommandManager.ExecutedCommand, routedCommand ) )
                {
                    Register();
                }
                else
                {
                    // Only the active state is refreshed here. The handler set, and so the
                    // delegate choice, does not change with IsEnabled.
                    RefreshActive();
                }
            }
        }

        internal bool IsActive()
        {
            return isActive;
        }

        /// <summary>
        /// Flips isActive and keeps ancestor child lists consistent with it. Ancestors up to and
        /// including the first active one are updated, because an active ancestor hides everything
        /// beyond it from the change.
        /// </summary>
        private void SetActive( bool value )
        {
            if( isActive == value )
            {
                return;
            }

            isActive = value;

            // With no parent binding there are no ancestor lists to maintain, so only the flag
            // changes.
            if( parentBinding == null )
            {
                return;
            }

            CommandBinding<TParameter> parent = this;

            // On activation, this binding takes the place of its own children in each ancestor's
            // list. Example: in Root(active) > A > B > C(active) every list is {C}. Activating B
            // makes A {B}, then Root {B}, and the walk stops at Root because Root is active. B
            // keeps {C}.
            if( isActive )
            {
                do
                {
                    parent = parent.parentBinding;

                    if( parent == null )
                    {
                        return;
                    }

                    for( int i = 0; i < childBindings.Count; i++ )
                    {
                        parent.childBindings.Remove( childBindings[ i ] );
                    }

                    parent.childBindings.Add( this );

                    parent.UpdateDelegates();
                }
                while( parent.isActive == false );
            }
            else
            {
                // Deactivation reverses this: the binding leaves each ancestor's list and its own
                // children go back in. In the example, A and Root return to {C}.
                do
                {
                    parent = parent.parentBinding;

                    if( parent == null )
                    {
                        return;
                    }

                    parent.childBindings.Remove( this );

                    for( int i = 0; i < childBindings.Count; i++ )
                    {
                        parent.childBindings.Add( childBindings[ i ] );
                    }

                    parent.UpdateDelegates();
                }
                while( parent.isActive == false );
            }
        }

        /// <summary>
        /// Called by CommandManager after the route that deferred a change. It removes any
        /// placeholder handlers Register added; removing one that was never added leaves the
        /// handler unchanged. It then allows registering again and applies the postponed
        /// active-state and delegate update.
        /// </summary>
        void IInitializer.Initialize()
        {
            previewExecutedHandler -= noOpPreviewExecutedHandler;
            executedHandler -= noOpExecutedHandler;
            isRegistered = false;

            RefreshActive();
            UpdateDelegates();
        }

        internal override void AttachToParent()
        {
            // Finds the nearest binding for the same command above owner. The walk starts at
            // owner.Parent, so owner's own binding is never returned.
            parentBinding = FindParentBinding( owner );

            // An inactive binding pushes nothing into the ancestors' lists. An active one is added
            // to each ancestor up to the first active one, as in SetActive.
            if( parentBinding == null || isActive == false )
            {
                return;
            }

            CommandBinding<TParameter> parent = this;

            do
            {
                parent = parent.parentBinding;

                if( parent == null )
                {
                    return;
                }

                parent.childBindings.Add( this );

                parent.UpdateDelegates();
            }
            while( parent.isActive == false );
        }

        internal override void DetachFromParent()
        {
            if( parentBinding == null )
            {
                return;
            }

            CommandBinding<TParameter> parent = this;

            // An active binding was listed in its ancestors itself and is removed. An inactive one
            // had its own children listed there in its place, so those children are removed
            // instead.
            if( isActive )
            {
                do
                {
                    parent = parent.parentBinding;

                    if( parent == null )
                    {
                        // break, not return, so that parentBinding is still cleared below.
                        break;
                    }

                    parent.childBindings.Remove( this );

                    parent.UpdateDelegates();
                }
                while( parent.isActive == false );
            }
            else
            {
                do
                {
                    parent = parent.parentBinding;

                    if( parent == null )
                    {
                        break;
                    }

                    for( int i = 0; i < childBindings.Count; i++ )
                    {
                        parent.childBindings.Remove( childBindings[ i ] );
                    }

                    parent.UpdateDelegates();
                }
                while( parent.isActive == false );
            }

            parentBinding = null;
        }

        /// <summary>
        /// Waterfall entry point on the target's binding. The argument objects belong to the
        /// command and are shared by every binding on the route. They are reset before routing and
        /// cleared afterwards, so no entity or parameter stays referenced between executions.
        /// </summary>
        internal bool Execute( TParameter parameter )
        {
            routedCommand.ExecutedArgs.isHandled = false;
            routedCommand.ExecutedArgs.SetOriginalTarget( owner );
            routedCommand.ExecutedArgs.Parameter = parameter;

            routedCommand.PreviewArgs.RoutingContinues = true;
            routedCommand.PreviewArgs.SetOriginalTarget( owner );
            routedCommand.PreviewArgs.Parameter = parameter;

            bool result = RouteExecution();

            routedCommand.ExecutedArgs.ClearState();
            routedCommand.PreviewArgs.ClearState();

            return result;
        }

        /// <summary>
        /// Used by Direct and Bubble routing. Unlike the waterfall delegates, it checks for a null
        /// handler first.
        /// </summary>
        internal void RaiseExecuted( [NotNull] ExecutedEventArgs<TParameter> e )
        {
            if( executedHandler != null )
            {
                executedHandler( this, e );
            }
        }

        internal void RaisePreviewExecuted( [NotNull] PreviewExecutedEventArgs<TParameter> e )
        {
            if( previewExecutedHandler != null )
            {
                previewExecutedHandler( this, e );
            }
        }

        /// <summary>
        /// Repeated calls return at isDisposed. Only the disposing path marks the binding disposed
        /// and drops its references; a call with disposing false changes nothing.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( isDisposed )
            {
                return;
            }

            if( disposing )
            {
                isDisposed = true;

                childBindings.Clear();

                executedHandler = null;
                owner = null;
                previewExecutedHandler = null;
                parentBinding = null;
            }
        }

        [System.Diagnostics.Conditional( "DEBUG" )]
        private static void CheckDelegates( [CanBeNull] Delegate delegate1, [NotNull] Delegate delegate2 )
        {
        }

        private static void OnNoOpPreviewExecuted( object sender, PreviewExecutedEventArgs<TParameter> e )
        {
        }

        private static void OnNoOpExecuted( object sender, ExecutedEventArgs<TParameter> e )
        {
        }

        /// <summary>
        /// An inactive target skips its own handlers and starts at its child list, the nearest
        /// active bindings below it. With BreakIfHandled, the bool delegates run and the first true
        /// result ends the route. Otherwise every action runs and the result is whatever Handled
        /// holds at the end.
        /// </summary>
        private bool RouteExecution()
        {
            if( Command.BreakIfHandled )
            {
                if( IsActive() )
                {
                    return activeCanExecute();
                }

                for( int i = 0; i < childBindings.Count; i++ )
                {
                    if( childBindings[ i ].activeCanExecute() )
                    {
                        return true;
                    }
                }

                return false;
            }

            if( IsActive() )
            {
                activeAction();
            }
            else
            {
                for( int i = 0; i < childBindings.Count; i++ )
                {
                    childBindings[ i ].activeAction();
                }
            }

            return routedCommand.ExecutedArgs.isHandled;
        }

        [CanBeNull]
        private CommandBinding<TParameter> FindParentBinding( [NotNull] GameEntity entity )
        {
            // Returns the first binding found whether or not it is active, so parentBinding can
            // point to an inactive binding.
            for( GameEntity entityParent = entity.Parent; entityParent != null; entityParent = entityParent.Parent )
            {
                CommandBinding<TParameter> commandBinding = entityParent.GetCommandBinding( Command );
                if( commandBinding != null )
                {
                    return commandBinding;
                }
            }

            return null;
        }

        [NotNull, UsedImplicitly]
        private string ToDebugString()
        {
            return ResourceStrings.LoadString( -998828798 ).FormatInvariant( Command.Name, IsActive(), owner.ToDebugVisualizerString() );
        }

        /// <summary>
        /// Runs when the binding has both handlers and children: this preview first, then each
        /// child's route, then this Executed. Previews therefore run top-down and Executed handlers
        /// bottom-up. Example: Root(preview and executed) over C(executed) runs Root preview, then
        /// C executed, then Root executed.
        /// </summary>
        private void PreviewChildrenExecuted()
        {
            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            if( routedCommand.PreviewArgs.RoutingContinues )
            {
                for( int i = 0; i < childBindings.Count; i++ )
                {
                    childBindings[ i ].activeAction();
                }

                routedCommand.ExecutedArgs.currentTarget = owner;
                executedHandler( this, routedCommand.ExecutedArgs );
            }
            else
            {
                // RoutingContinues is shared by the whole route, so it is set back to true after a
                // preview stops it. The stop then skips only this binding's children and Executed,
                // and later siblings in a parent's loop still run.
                routedCommand.PreviewArgs.RoutingContinues = true;
            }
        }

        /// <summary>
        /// This and the next four actions follow the same sequence with the absent parts left out:
        /// children, executed handler or preview handler.
        /// </summary>
        private void PreviewThenExecuted()
        {
            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            if( routedCommand.PreviewArgs.RoutingContinues )
            {
                routedCommand.ExecutedArgs.currentTarget = owner;
                executedHandler( this, routedCommand.ExecutedArgs );
            }
            else
            {
                routedCommand.PreviewArgs.RoutingContinues = true;
            }
        }

        private void PreviewThenChildren()
        {
            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            if( routedCommand.PreviewArgs.RoutingContinues )
            {
                for( int i = 0; i < childBindings.Count; i++ )
                {
                    childBindings[ i ].activeAction();
                }
            }
            else
            {
                routedCommand.PreviewArgs.RoutingContinues = true;
            }
        }

        private void PreviewOnly()
        {
            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            // Reset unconditionally, since nothing in this binding follows the preview.
            routedCommand.PreviewArgs.RoutingContinues = true;
        }

        private void ChildrenThenExecuted()
        {
            for( int i = 0; i < childBindings.Count; i++ )
            {
                childBindings[ i ].activeAction();
            }

            routedCommand.ExecutedArgs.currentTarget = owner;
            executedHandler( this, routedCommand.ExecutedArgs );
        }

        private void ExecutedOnly()
        {
            routedCommand.ExecutedArgs.currentTarget = owner;
            executedHandler( this, routedCommand.ExecutedArgs );
        }

        /// <summary>
        /// BreakIfHandled form of PreviewChildrenExecuted. The first child route that returns true
        /// ends the route at once, so this binding's Executed does not run. Otherwise its Executed
        /// runs and Handled becomes the result.
        /// </summary>
        private bool EvaluatePreviewChildrenExecuted()
        {
            bool result;

            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            if( routedCommand.PreviewArgs.RoutingContinues )
            {
                for( int i = 0; i < childBindings.Count; i++ )
                {
                    if( childBindings[ i ].activeCanExecute() )
                    {
                        return true;
                    }
                }

                routedCommand.ExecutedArgs.currentTarget = owner;
                executedHandler( this, routedCommand.ExecutedArgs );

                result = routedCommand.ExecutedArgs.isHandled;
            }
            else
            {
                routedCommand.PreviewArgs.RoutingContinues = true;

                result = routedCommand.ExecutedArgs.isHandled;
            }

            return result;
        }

        private bool EvaluateExecutedWithPreview()
        {
            bool result;

            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            if( routedCommand.PreviewArgs.RoutingContinues )
            {
                routedCommand.ExecutedArgs.currentTarget = owner;
                executedHandler( this, routedCommand.ExecutedArgs );

                result = routedCommand.ExecutedArgs.isHandled;
            }
            else
            {
                routedCommand.PreviewArgs.RoutingContinues = true;

                result = routedCommand.ExecutedArgs.isHandled;
            }

            return result;
        }

        private bool EvaluatePreviewChildren()
        {
            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            if( routedCommand.PreviewArgs.RoutingContinues )
            {
                for( int i = 0; i < childBindings.Count; i++ )
                {
                    if( childBindings[ i ].activeCanExecute() )
                    {
                        return true;
                    }
                }
            }
            else
            {
                routedCommand.PreviewArgs.RoutingContinues = true;
            }

            return false;
        }

        /// <summary>
        /// Always false: a preview alone never reports the command handled, so a parent's loop
        /// moves on to the next child.
        /// </summary>
        private bool EvaluatePreviewOnly()
        {
            routedCommand.PreviewArgs.currentTarget = owner;
            previewExecutedHandler( this, routedCommand.PreviewArgs );

            routedCommand.PreviewArgs.RoutingContinues = true;

            return false;
        }

        /// <summary>
        /// Children are tried first. This binding's Executed runs only if none of them returned
        /// true.
        /// </summary>
        private bool EvaluateChildrenExecuted()
        {
            for( int i = 0; i < childBindings.Count; i++ )
            {
                if( childBindings[ i ].activeCanExecute() )
                {
                    return true;
                }
            }

            routedCommand.ExecutedArgs.currentTarget = owner;
            executedHandler( this, routedCommand.ExecutedArgs );

            return routedCommand.ExecutedArgs.isHandled;
        }

        private bool EvaluateExecuted()
        {
            routedCommand.ExecutedArgs.currentTarget = owner;
            executedHandler( this, routedCommand.ExecutedArgs );

            return routedCommand.ExecutedArgs.isHandled;
        }

        /// <summary>
        /// A disabled binding with handlers, or an enabled one with none, comes out inactive.
        /// </summary>
        private void RefreshActive()
        {
            bool isEnabled = previewExecutedHandler != null || executedHandler != null ? IsEnabled : false;
            SetActive( isEnabled );
        }

        /// <summary>
        /// Picks one of six delegates from three facts: whether a preview handler is present,
        /// whether an executed handler is present, and whether there are any children. With neither
        /// handler it picks null. Example: an executed handler only, with two children, selects the
        /// children-then-executed variant. Only the field matching BreakIfHandled is written; the
        /// other keeps its previous value.
        /// </summary>
        private void UpdateDelegates()
        {
            if( routedCommand.BreakIfHandled )
            {
                if( previewExecutedHandler != null )
                {
                    if( executedHandler != null )
                    {
                        if( childBindings.Count > 0 )
                        {
                            activeCanExecute = previewChildrenExecutedCanExecute;
                        }
                        else
                        {
                            activeCanExecute = executedWithPreviewCanExecute;
                        }
                    }
                    else if( childBindings.Count > 0 )
                    {
                        activeCanExecute = previewChildrenCanExecute;
                    }
                    else
                    {
                        activeCanExecute = previewCanExecute;
                    }
                }
                else if( executedHandler != null )
                {
                    if( childBindings.Count > 0 )
                    {
                        activeCanExecute = childrenExecutedCanExecute;
                    }
                    else
                    {
                        activeCanExecute = executedCanExecute;
                    }
                }
                else
                {
                    activeCanExecute = null;
                }
            }
            else
            {
                if( previewExecutedHandler != null )
                {
                    if( executedHandler != null )
                    {
                        if( childBindings.Count > 0 )
                        {
                            activeAction = previewChildrenExecutedAction;
                        }
                        else
                        {
                            activeAction = previewExecutedAction;
                        }
                    }
                    else if( childBindings.Count > 0 )
                    {
                        activeAction = previewChildrenAction;
                    }
                    else
                    {
                        activeAction = previewAction;
                    }
                }
                else if( executedHandler != null )
                {
                    if( childBindings.Count > 0 )
                    {
                        activeAction = childrenExecutedAction;
                    }
                    else
                    {
                        activeAction = executedAction;
                    }
                }
                else
                {
                    activeAction = null;
                }
            }
        }

        private void Register()
        {
            // Placeholders keep both handler fields non-null while the running route may still
            // invoke them. Initialize removes them.
            if( previewExecutedHandler == null )
            {
                previewExecutedHandler += noOpPreviewExecutedHandler;
            }

            if( executedHandler == null )
            {
                executedHandler += noOpExecutedHandler;
            }

            if( isRegistered )
            {
                return;
            }

            // Queued at most once per execution. CommandManager calls Initialize on each queued
            // entry after the route and then empties the list.
            CommandManager.pendingBindings.Add( this );

            isRegistered = true;
        }
    }
}
