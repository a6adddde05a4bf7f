namespace CYVEREX.Framework.Templates
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    using CYVEREX.Framework.DependencyInjection;
    using CYVEREX.Framework.Hierarchy;

    #endregion

    /// <summary>
    /// Builds game entities of one kind; each template is identified by its <see cref="Guid"/>.
    /// </summary>
    /// <typeparam name="T">The type of the built game entities.</typeparam>
    public abstract class GameEntityTemplate<T>
        where T : GameEntity, new()
    {
        #region Public Properties

        /// <summary>
        /// Gets the unique identifier of this template.
        /// </summary>
        public abstract Guid Guid { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates a new game entity and builds it.
        /// </summary>
        /// <param name="instanceResolver">The resolver of the services the template needs.</param>
        /// <returns>The built game entity.</returns>
        [NotNull]
        public T Build([NotNull] IInstanceResolver instanceResolver)
        {
            Validate.ArgumentNotNull(instanceResolver, "instanceResolver");

            var gameEntity = new T();
            IResourceDisposeManager resourceDisposeManager = null;
            IDataContextBinder dataContextBinder = null;

            this.Build(gameEntity, instanceResolver, ref resourceDisposeManager, ref dataContextBinder);

            // What the template hands back belongs to the entity from now on.
            gameEntity.SetResources(resourceDisposeManager, dataContextBinder);
            return gameEntity;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the given game entity.
        /// </summary>
        /// <param name="gameEntity">The game entity to build.</param>
        /// <param name="instanceResolver">The resolver of the services the template needs.</param>
        /// <param name="resourceDisposeManager">Set to a manager that disposes resources with the entity, if any.</param>
        /// <param name="dataContextBinder">Set to the data context binder of the entity, if any.</param>
        protected abstract void Build(
            [NotNull] T gameEntity,
            [NotNull] IInstanceResolver instanceResolver,
            [CanBeNull] ref IResourceDisposeManager resourceDisposeManager,
            [CanBeNull] ref IDataContextBinder dataContextBinder);

        #endregion
    }

    /// <summary>
    /// Base of the templates that build game entities of a type given by a type argument.
    /// </summary>
    /// <typeparam name="T">The type of the built game entities.</typeparam>
    public abstract class GenericGameEntityTemplate<T> : GameEntityTemplate<T>
        where T : GameEntity, new()
    {
    }
}
