namespace CYVEREX.Framework.Hierarchy
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    using CYVEREX.Framework.Bindings;
    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Commands;
    using CYVEREX.Framework.Events;
    using CYVEREX.Framework.Templates;
    using CYVEREX.Framework.Typing;

    #endregion

    /// <summary>
    /// A member of the game's object hierarchy: a <see cref="GameObject"/> or a <see cref="Functionality"/> of one. It owns
    /// its command bindings and enters and leaves the game with its subtree (<see cref="SaveCommandBindings"/>).
    /// </summary>
    public abstract class GameEntity : DependencyObject
    {
        #region Fields

        /// <summary>
        /// The evaluators of cacheable conditions built for this entity (see CacheableCondition).
        /// </summary>
        internal readonly Dictionary<Condition, WeakReference> rq = new Dictionary<Condition, WeakReference>();

        /// <summary>
        /// All direct children: child game objects and functionalities.
        /// </summary>
        private readonly ObservableCollection<GameEntity> childEntities = new ObservableCollection<GameEntity>();

        /// <summary>
        /// One binding per command, in the order they were created.
        /// </summary>
        private readonly Dictionary<RoutedCommandBase, CommandBinding> commandBindings = new Dictionary<RoutedCommandBase, CommandBinding>();

        private IDataContextBinder dataContextBinder;

        private bool isInGame;

        private GameEntity parent;

        private IResourceDisposeManager resourceDisposeManager;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GameEntity"/> class.
        /// </summary>
        protected GameEntity()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameEntity"/> class.
        /// </summary>
        /// <param name="resourceDisposeManager">Disposes resources with this entity. Can be <c>null</c>.</param>
        /// <param name="dataContextBinder">The data context binder of this entity. Can be <c>null</c>.</param>
        protected GameEntity([CanBeNull] IResourceDisposeManager resourceDisposeManager, [CanBeNull] IDataContextBinder dataContextBinder)
        {
            this.resourceDisposeManager = resourceDisposeManager;
            this.dataContextBinder = dataContextBinder;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets all direct children of this entity: its child game objects and its functionalities.
        /// </summary>
        [NotNull]
        public ReadOnlyObservableCollection<GameEntity> ChildEntities
        {
            get
            {
                return this.childEntities.ReadOnlyCollection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this entity is in the game, i.e. inside an active scene.
        /// </summary>
        public bool IsInGame
        {
            get
            {
                return this.isInGame;
            }
        }

        /// <summary>
        /// Gets the entity this one belongs to: the parent game object of a game object, or the game object holding a
        /// functionality; <c>null</c> at a root.
        /// </summary>
        [CanBeNull]
        public GameEntity Parent
        {
            get
            {
                return this.parent;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates the binding of the given command on this entity. When this entity is in the game, the binding joins the
        /// command's binding tree at once.
        /// </summary>
        /// <typeparam name="T">The parameter type of the command.</typeparam>
        /// <param name="command">The command.</param>
        /// <returns>The new binding.</returns>
        /// <exception cref="ArgumentException">This entity already has a binding for <paramref name="command"/>.</exception>
        [NotNull]
        public CommandBinding<T> CreateCommandBinding<T>([NotNull] RoutedCommand<T> command)
        {
            Validate.ArgumentNotNull(command, "command");

            var binding = new CommandBinding<T>(command, this);
            this.commandBindings.Add(command, binding);

            if (this.isInGame)
            {
                // Bindings of the same command below this entity are linked to an ancestor of this binding, or to none;
                // they are relinked so that they hang below the new one.
                var below = new List<CommandBinding>();
                foreach (GameEntity child in this.childEntities)
                {
                    child.CollectCommandBindings(command, below);
                }

                for (int i = below.Count - 1; i >= 0; i--)
                {
                    below[i].DetachFromParent();
                }

                binding.AttachToParent();

                for (int i = 0; i < below.Count; i++)
                {
                    below[i].AttachToParent();
                }
            }

            return binding;
        }

        /// <summary>
        /// Gets the binding of the given command on this entity.
        /// </summary>
        /// <typeparam name="T">The parameter type of the command.</typeparam>
        /// <param name="command">The command.</param>
        /// <returns>This entity's own binding, or <c>null</c>.</returns>
        [CanBeNull]
        public CommandBinding<T> GetCommandBinding<T>([NotNull] RoutedCommand<T> command)
        {
            CommandBinding binding;
            this.commandBindings.TryGetValue(command, out binding);
            return (CommandBinding<T>)binding;
        }

        /// <summary>
        /// Gets the handler of the given routed event on this entity.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        /// <returns>The handler, or <c>null</c> when there is none.</returns>
        [CanBeNull]
        public EventHandler<RoutedEventArgs> GetEventHandler([NotNull] RoutedEvent routedEvent)
        {
            // No handlers are registered on entities.
            return null;
        }

        /// <summary>
        /// Brings this entity and its subtree into the game (<c>true</c>) or out of it (<c>false</c>): the in-game state,
        /// the links of the command bindings (joined top-down, left bottom-up) and the
        /// <see cref="OnAddedToGame"/> (bottom-up) / <see cref="OnRemovedFromGame"/> (top-down) calls.
        /// </summary>
        /// <param name="isInGame"><c>true</c> when the subtree enters the game; <c>false</c> when it leaves it.</param>
        public void SaveCommandBindings(bool isInGame)
        {
            if (isInGame)
            {
                this.EnterGame();
            }
            else
            {
                this.LeaveGame();
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Adds a child entity; it enters the game when this entity is in the game.
        /// </summary>
        internal void AddChildEntity([NotNull] GameEntity child)
        {
            child.parent = this;
            this.childEntities.Add(child);

            if (this.isInGame)
            {
                child.EnterGame();
            }
        }

        /// <summary>
        /// Removes a child entity; it leaves the game first when it is in the game.
        /// </summary>
        internal void RemoveChildEntity([NotNull] GameEntity child)
        {
            child.LeaveGame();
            this.childEntities.Remove(child);
            child.parent = null;
        }

        /// <summary>
        /// Replaces a child entity with another.
        /// </summary>
        internal void ReplaceChildEntity([NotNull] GameEntity oldChild, [NotNull] GameEntity newChild)
        {
            oldChild.LeaveGame();
            int index = this.childEntities.IndexOf(oldChild);
            oldChild.parent = null;
            newChild.parent = this;
            this.childEntities[index] = newChild;

            if (this.isInGame)
            {
                newChild.EnterGame();
            }
        }

        /// <summary>
        /// Takes over what a template handed back for this entity.
        /// </summary>
        internal void SetResources([CanBeNull] IResourceDisposeManager manager, [CanBeNull] IDataContextBinder binder)
        {
            if (manager != null)
            {
                this.resourceDisposeManager = manager;
            }

            if (binder != null)
            {
                this.dataContextBinder = binder;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when this entity has entered the game, after its children's calls.
        /// </summary>
        protected virtual void OnAddedToGame()
        {
        }

        /// <summary>
        /// Called when this entity is about to leave the game, before its children's calls.
        /// </summary>
        protected virtual void OnRemovedFromGame()
        {
        }

        /// <summary>
        /// Takes the entity out of the game, disposes its command bindings and its resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from Dispose.</param>
        protected override void OnDisposed(bool disposing)
        {
            // Leaves first: the leave hooks may still read dependency property values, which the base disposes.
            this.LeaveGame();
            base.OnDisposed(disposing);

            foreach (CommandBinding binding in this.commandBindings.Values)
            {
                binding.Dispose();
            }

            this.commandBindings.Clear();

            if (this.resourceDisposeManager != null)
            {
                this.resourceDisposeManager.Dispose();
                this.resourceDisposeManager = null;
            }
        }

        private void CollectCommandBindings([NotNull] RoutedCommandBase command, [NotNull] List<CommandBinding> bindings)
        {
            CommandBinding binding;
            if (this.commandBindings.TryGetValue(command, out binding))
            {
                bindings.Add(binding);
            }

            foreach (GameEntity child in this.childEntities)
            {
                child.CollectCommandBindings(command, bindings);
            }
        }

        /// <summary>
        /// Enters the game with the subtree: first every entity is in the game and its bindings join their trees, top-down
        /// (a binding only finds the ancestor bindings that are linked already); then <see cref="OnAddedToGame"/> runs
        /// bottom-up, so each entity's hook sees its subtree in the game (Form.OnAddedToGame stacks the dialogs that
        /// registered with it in their own OnAddedToGame).
        /// </summary>
        private void EnterGame()
        {
            if (this.isInGame)
            {
                return;
            }

            var entering = new List<GameEntity>();
            this.CollectSubtree(entering);

            foreach (GameEntity entity in entering)
            {
                entity.isInGame = true;

                foreach (CommandBinding binding in entity.commandBindings.Values)
                {
                    binding.AttachToParent();
                }
            }

            for (int i = entering.Count - 1; i >= 0; i--)
            {
                entering[i].OnAddedToGame();
            }
        }

        /// <summary>
        /// Leaves the game with the subtree, the reverse of <see cref="EnterGame"/>: <see cref="OnRemovedFromGame"/> runs
        /// top-down while the subtree is still in the game; then the bindings leave their trees and the entities leave the
        /// game, bottom-up.
        /// </summary>
        internal void LeaveGame()
        {
            if (!this.isInGame)
            {
                return;
            }

            var leaving = new List<GameEntity>();
            this.CollectSubtree(leaving);

            foreach (GameEntity entity in leaving)
            {
                entity.OnRemovedFromGame();
            }

            for (int i = leaving.Count - 1; i >= 0; i--)
            {
                GameEntity entity = leaving[i];
                var bindings = new List<CommandBinding>(entity.commandBindings.Values);
                for (int j = bindings.Count - 1; j >= 0; j--)
                {
                    bindings[j].DetachFromParent();
                }

                entity.isInGame = false;
            }
        }

        /// <summary>
        /// Lists this entity and its descendants, parents before their children.
        /// </summary>
        private void CollectSubtree([NotNull] List<GameEntity> entities)
        {
            entities.Add(this);

            foreach (GameEntity child in this.childEntities)
            {
                child.CollectSubtree(entities);
            }
        }

        #endregion
    }
}
