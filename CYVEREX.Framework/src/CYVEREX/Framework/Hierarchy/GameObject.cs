namespace CYVEREX.Framework.Hierarchy
{
    #region Using Directives

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Templates;

    #endregion

    /// <summary>
    /// A game object: a node of the game's object hierarchy with child game objects and functionalities.
    /// </summary>
    public class GameObject : GameEntity
    {
        #region Fields

        private readonly ObservableCollection<GameObject> children;

        private readonly ObservableCollection<Functionality> functionalities;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GameObject"/> class.
        /// </summary>
        /// <param name="resourceDisposeManager">Disposes resources with this object. Can be <c>null</c>.</param>
        /// <param name="dataContextBinder">The data context binder of this object. Can be <c>null</c>.</param>
        public GameObject([CanBeNull] IResourceDisposeManager resourceDisposeManager, [CanBeNull] IDataContextBinder dataContextBinder)
            : base(resourceDisposeManager, dataContextBinder)
        {
            this.children = new ChildCollection<GameObject>(this);
            this.functionalities = new ChildCollection<Functionality>(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the child game objects; each belongs to this object while it is listed.
        /// </summary>
        [NotNull]
        public ObservableCollection<GameObject> Children
        {
            get
            {
                return this.children;
            }
        }

        /// <summary>
        /// Gets the functionalities of this object; each belongs to this object while it is listed.
        /// </summary>
        [NotNull]
        public ObservableCollection<Functionality> Functionalities
        {
            get
            {
                return this.functionalities;
            }
        }

        #endregion

        /// <summary>
        /// A list of child entities: an entity added to it belongs to the owner (and enters the game with it) once the
        /// list's own CollectionChanged handlers have run; one removed from it leaves the game before they run.
        /// </summary>
        private sealed class ChildCollection<T> : ObservableCollection<T>
            where T : GameEntity
        {
            private readonly GameObject owner;

            public ChildCollection([NotNull] GameObject owner)
                : base(null)
            {
                this.owner = owner;
            }

            public override void Clear()
            {
                var items = new System.Collections.Generic.List<T>(this.Items);
                foreach (T item in items)
                {
                    item.LeaveGame();
                }

                base.Clear();
                foreach (T item in items)
                {
                    this.owner.RemoveChildEntity(item);
                }
            }

            public override void Insert(int index, T item)
            {
                base.Insert(index, item);
                this.owner.AddChildEntity(item);
            }

            public override void RemoveAt(int index)
            {
                T item = this[index];
                item.LeaveGame();
                base.RemoveAt(index);
                this.owner.RemoveChildEntity(item);
            }

            protected override void SetItem(int index, T item)
            {
                T oldItem = this[index];
                oldItem.LeaveGame();
                base.SetItem(index, item);
                this.owner.ReplaceChildEntity(oldItem, item);
            }
        }
    }
}
