/*
 * Wraps a game object together with a game object type and tracks whether the object currently
 * meets that type's combined condition. The constructor builds a condition evaluator for the
 * object from the type's FinalCondition and evaluates it once. It then listens for state changes
 * and raises them again as IsImplementedChanged. Children, property and binding members pass
 * straight through to the wrapped object. Equality and hashing follow the wrapped object alone, so
 * a wrapper equals the object it wraps and any other wrapper of that object.
 */
namespace CYVEREX.Framework.Typing
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Bindings;
    using CYVEREX.Framework.Collections;
    using CYVEREX.Framework.Hierarchy;

    #endregion

    public class GameObjectInterface
    {
        #region Fields

        /// <summary>
        /// Built for this wrapper's object in the constructor; its ConditionIsMet provides
        /// IsImplemented.
        /// </summary>
        private readonly ConditionEvaluator conditionEvaluator;

        private readonly GameObject gameObject;

        private readonly GameObjectType gameObjectType;

        #endregion

        #region Constructors and Destructors

        public GameObjectInterface([NotNull] GameObjectType gameObjectType, [NotNull] GameObject gameEntity)
        {
            this.gameObjectType = gameObjectType;
            this.gameObject = gameEntity;
            // FinalCondition already includes every base type's condition, so the evaluator checks
            // the whole chain against this object.
            this.conditionEvaluator = this.gameObjectType.FinalCondition.CreateEvaluator2(gameEntity);
            // The evaluation runs before the handler is attached, so IsImplemented is set from the
            // start and any change raised during this first update does not reach
            // IsImplementedChanged.
            this.conditionEvaluator.UpdateCondition();
            this.conditionEvaluator.ConditionStateChanged += this.OnConditionEvaluatorStateChanged;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Handlers attach to the wrapped object's Disposed event rather than to this wrapper.
        /// Removing a handler needs the same delegate instance that was added.
        /// </summary>
        public event EventHandler Finalizing
        {
            add
            {
                this.gameObject.Disposed += value;
            }

            remove
            {
                this.gameObject.Disposed -= value;
            }
        }

        /// <summary>
        /// Raised with this wrapper as sender and empty arguments each time the evaluator signals
        /// ConditionStateChanged.
        /// </summary>
        public event EventHandler IsImplementedChanged;

        #endregion

        #region Public Properties

        public ObservableCollection<GameObject> Children => this.gameObject.Children;

        public ConditionEvaluator ConditionEvaluator => this.conditionEvaluator;

        public Dictionary<string, DependencyProperty> DependencyProperties => this.gameObject.DependencyProperties;

        public ObservableCollection<Functionality> Functionalities => this.gameObject.Functionalities;

        public GameObject GameObject => this.gameObject;

        public GameObjectType GameObjectType => this.gameObjectType;

        public bool IsImplemented => this.conditionEvaluator.ConditionIsMet;

        #endregion



        #region Operators

        /// <summary>
        /// The mixed operators apply GameObject's own == to the wrapped object, so w ==
        /// w.GameObject holds. A null wrapper argument is dereferenced and throws.
        /// </summary>
        public static bool operator ==([NotNull] GameObject gameObject, [NotNull] GameObjectInterface gameObjectInterface)
        {
            return (gameObject == gameObjectInterface.GameObject);
        }

        public static bool operator ==([NotNull] GameObjectInterface gameObjectInterface, [NotNull] GameObject gameObject)
        {
            return (gameObjectInterface.GameObject == gameObject);
        }

        /// <summary>
        /// Goes through Equals, so two separate wrappers of one object are equal even with
        /// different game object types. The left operand must not be null.
        /// </summary>
        public static bool operator ==([NotNull] GameObjectInterface gameObjectInterface1, [NotNull] GameObjectInterface gameObjectInterface2)
        {
            return gameObjectInterface1.Equals(gameObjectInterface2);
        }

        /// <summary>
        /// Lets a wrapper be passed wherever a GameObject is expected, and yields the wrapped
        /// instance itself.
        /// </summary>
        public static implicit operator GameObject([NotNull] GameObjectInterface objectInterface)
        {
            return ToGameEntity(objectInterface);
        }

        public static bool operator !=([NotNull] GameObject gameObject, [NotNull] GameObjectInterface gameObjectInterface)
        {
            return (gameObject != gameObjectInterface.GameObject);
        }

        public static bool operator !=([NotNull] GameObjectInterface gameObjectInterface, [NotNull] GameObject gameObject)
        {
            return (gameObjectInterface.GameObject != gameObject);
        }

        /// <summary>
        /// The exact negation of Equals, matching the == overload for two wrappers.
        /// </summary>
        public static bool operator !=([NotNull] GameObjectInterface gameObjectInterface1, [NotNull] GameObjectInterface gameObjectInterface2)
        {
            return !gameObjectInterface1.Equals(gameObjectInterface2);
        }

        #endregion

        #region Public Methods

        public void ClearAllBindings()
        {
            this.gameObject.ClearAllBindings();
        }

        public void ClearBinding<TValue>([NotNull] DependencyProperty<TValue> property)
        {
            this.gameObject.ClearBinding(property);
        }

        public bool Equals([CanBeNull] GameObjectInterface gameObjectInterface)
        {
            if (ReferenceEquals(null, gameObjectInterface)) return false;
            if (ReferenceEquals(this, gameObjectInterface)) return true;
            // Only the wrapped objects are compared, through object.Equals; the gameObjectType
            // field plays no part.
            return Equals(gameObjectInterface.gameObject, this.gameObject);
        }

        public bool Equals([CanBeNull] GameObject gameObject)
        {
            if (ReferenceEquals(null, gameObject)) return false;
            if (ReferenceEquals(this, gameObject)) return true;
            return Equals(gameObject, this.gameObject);
        }

        /// <summary>
        /// Type tests include subclasses, so wrappers of one object compare equal whatever their
        /// wrapper type, as GetHashCode promises.
        /// </summary>
        public override bool Equals([CanBeNull] object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj is GameObjectInterface)
                return this.Equals((GameObjectInterface)obj);
            // A bare GameObject is compared with the wrapped object, which matches the mixed ==
            // operators.
            return obj is GameObject && this.Equals((GameObject)obj);
        }

        public Binding<TValue> GetBinding<TValue>([NotNull] DependencyProperty<TValue> property)
        {
            return this.gameObject.GetBinding(property);
        }

        public DependencyPropertyValue<TValue> GetDependencyPropertyValue<TValue>([NotNull] DependencyProperty<TValue> dependencyProperty)
        {
            return this.gameObject.GetDependencyPropertyValue(dependencyProperty);
        }

        /// <summary>
        /// Hashes the wrapped object so the result agrees with Equals. It is sealed so subclasses
        /// cannot change hashing apart from equality.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.gameObject.GetHashCode();
        }

        /// <summary>
        /// Each SetBinding overload passes straight to the wrapped object and returns its
        /// BindingExpression unchanged.
        /// </summary>
        public BindingExpression<TValue> SetBinding<TValue>([NotNull] DependencyProperty<TValue> dependencyProperty, [NotNull] Binding<TValue> binding)
        {
            return this.gameObject.SetBinding(dependencyProperty, binding);
        }

        public BindingExpression<TValue> SetBinding<TValue>([NotNull] DependencyProperty<TValue> dependencyProperty, [NotNull] DependencyObject source, [NotNull] DependencyProperty<TValue> sourceProperty)
        {
            return this.gameObject.SetBinding(dependencyProperty, source, sourceProperty);
        }

        public BindingExpression<TValue> SetBinding<TValue>([NotNull] DependencyProperty<TValue> dependencyProperty, [NotNull] DependencyObject source, [NotNull] DependencyProperty<TValue> sourceProperty, BindingMode bindingMode)
        {
            return this.gameObject.SetBinding(dependencyProperty, source, sourceProperty, bindingMode);
        }

        #endregion



        /// <summary>
        /// Backs the implicit conversion to GameObject.
        /// </summary>
        private static GameObject ToGameEntity([NotNull] GameObjectInterface objectInterface)
        {
            return objectInterface.GameObject;
        }

        #region Methods

        /// <summary>
        /// Turns the evaluator's event into IsImplementedChanged with this wrapper as sender. When
        /// nothing is subscribed, nothing is raised.
        /// </summary>
        private void OnConditionEvaluatorStateChanged([NotNull] object sender, [NotNull] EventArgs args)
        {
            if (this.IsImplementedChanged != null)
            {
                this.IsImplementedChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
