namespace CYVEREX.Framework.Hierarchy
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Templates;

    #endregion

    /// <summary>
    /// A behaviour of a game object; its <see cref="GameEntity.Parent"/> is the game object whose Functionalities hold it.
    /// </summary>
    public class Functionality : GameEntity
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Functionality"/> class.
        /// </summary>
        public Functionality()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Functionality"/> class.
        /// </summary>
        /// <param name="resourceDisposeManager">Disposes resources with this functionality. Can be <c>null</c>.</param>
        /// <param name="dataContextBinder">The data context binder of this functionality. Can be <c>null</c>.</param>
        public Functionality([CanBeNull] IResourceDisposeManager resourceDisposeManager, [CanBeNull] IDataContextBinder dataContextBinder)
            : base(resourceDisposeManager, dataContextBinder)
        {
        }

        #endregion
    }
}
