using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using TalriTia.Net.Extensions;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    ///     Represents a dependency property that is registered in the <see cref="DependencyProperty" /> system.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming", 
        "CA1716:IdentifiersShouldNotMatchKeywords", 
        MessageId = "Property", 
        Justification = "Generic meaning.")]
    public abstract class DependencyProperty : RegistryItem
    {
        #region Fields

        /// <summary>
        ///     The name identifier of this property.
        /// </summary>
        private readonly string propertyName;

        /// <summary>
        ///     The type of the property value this property contains.
        /// </summary>
        private readonly Type valueType;

        /// <summary>
        ///     The owner type (typeof(T)).
        /// </summary>
        private Type ownerType;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DependencyProperty" /> class.
        /// </summary>
        /// <param name="name">The name identifier of this property.</param>
        /// <param name="ownerType">The type of the property owner.</param>
        /// <param name="propertyType">The type of the property.</param>
        protected DependencyProperty(
            [NotNull] string name, 
            [NotNull] Type ownerType, 
            [NotNull] Type propertyType)
        {
            this.propertyName = name;
            this.ownerType = ownerType;
            this.valueType = propertyType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the name used as Id for identifying this item in the property registry.
        /// </summary>
        /// <value>A proposed name.</value>
        [NotNull]
        public override string Name
        {
            get
            {
                return this.propertyName;
            }
        }

        /// <summary>
        ///     Gets the owner type of this property
        /// </summary>
        [NotNull]
        public override Type OwnerType
        {
            get
            {
                return this.ownerType;
            }
        }

        /// <summary>
        /// The owner type can change only through this method. That is why ownerType is not
        /// readonly.
        /// </summary>
        [SpecialName]
        internal override void AssignOwnerType(Type type)
        {
            this.ownerType = type;
        }

        /// <summary>
        ///     Gets the type of the contained property.
        /// </summary>
        [NotNull]
        public Type PropertyType
        {
            get
            {
                return this.valueType;
            }
        }

        #endregion

        #region Static Fields

        /// <summary>
        ///     The registry of all dependency properties by their owner types.
        /// </summary>
        internal static readonly TypeRegistry<DependencyProperty, DependencyObject> Registry =
            new TypeRegistry<DependencyProperty, DependencyObject>();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Returns all properties belonging to the specified <paramref name="type" />.
        /// </summary>
        /// <param name="type">The owner type.</param>
        /// <returns>The dictionary with all properties, that belong to <paramref name="type" />, 
        ///     where key is property name and value is the property instance.</returns>
        [NotNull]
        public static Dictionary<string, DependencyProperty> GetProperties([NotNull] Type type)
        {
            return Registry.GetItems(type);
        }

        /// <summary>
        ///     Determines whether the specified <paramref name="dependencyProperty" /> is a property of the provided
        ///     <paramref
        ///         name="ownerType" />
        ///     .
        /// </summary>
        /// <param name="ownerType">The type to verify ownership.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <returns><c>true</c> if is owner; otherwise, <c>false</c>.</returns>
        public static bool IsOwner([NotNull] Type ownerType, [NotNull] DependencyProperty dependencyProperty)
        {
            // The result is decided solely by the registry. GetDependencyPropertyValue relies on
            // it to reject properties registered for another type.
            return Registry.ContainsItem(ownerType, dependencyProperty);
        }

        /// <summary>
        ///     Registers the property with the default metadata.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="name">The unique name of the property.</param>
        /// <param name="ownerType">The type of the property owner.</param>
        /// <returns>The registered dependency property instance.</returns>
        [NotNull]
        public static DependencyProperty<T> Register<T>([NotNull] string name, [NotNull] Type ownerType)
        {
            // A null default factory is passed on to PropertyMetadata.
            return Register<T>(name, ownerType, defaultValue: null);
        }

        /// <summary>
        ///     Registers the property with a default value and (eventually)  additional metadata.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="name">The unique name of the property.</param>
        /// <param name="ownerType">The type of the property owner.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The registered dependency property instance.</returns>
        [NotNull]
        public static DependencyProperty<T> Register<T>(
            [NotNull] string name, 
            [NotNull] Type ownerType, 
            [CanBeNull] Func<T> defaultValue)
        {
            // Any failure, including one from the PropertyMetadata constructor, is rethrown as
            // InvalidOperationException naming the property. The original exception is kept as
            // InnerException.
            Exception ex = null;

            try
            {
                return Register(name, ownerType, new PropertyMetadata<T>(defaultValue));
            }
            catch (Exception exception)
            {
                ex = exception;
            }

            throw CreateRegistrationException<T>(name, ownerType, ex);
        }

        /// <summary>
        ///     Registers the property with specified metadata.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="name">The unique name of the property.</param>
        /// <param name="ownerType">The type of the property owner.</param>
        /// <param name="metadata">The property metadata.</param>
        /// <returns>The registered dependency property instance.</returns>
        [NotNull]
        public static DependencyProperty<T> Register<T>(
            [NotNull] string name, 
            [NotNull] Type ownerType, 
            [CanBeNull] PropertyMetadata<T> metadata)
        {
            DependencyProperty<T> result = null;
            Exception ex = null;
            // Checked outside the try block, so a null argument surfaces directly instead of being
            // wrapped.
            Validate.ArgumentNotNull(name, "name");
            Validate.ArgumentNotNull(ownerType, "ownerType");

            // A null metadata is replaced by default metadata rather than rejected.
            if (metadata == null)
            {
                metadata = new PropertyMetadata<T>();
            }

            try
            {
                result = new DependencyProperty<T>(name, ownerType, typeof(T), metadata);
                // The instance is built before it is stored. If construction or StoreItem throws,
                // nothing is returned and the error is rethrown as wrapped below.
                Registry.StoreItem(result, ownerType);
            }
            catch (Exception exception)
            {
                ex = exception;
            }

            if (ex != null)
            {
                throw CreateRegistrationException<T>(name, ownerType, ex);
            }

            return result;
        }

        [NotNull]
        private static InvalidOperationException CreateRegistrationException<T>(
            [NotNull] string name, 
            [NotNull] Type ownerType, 
            [NotNull] Exception ex)
        {
            // For example, Register<int>("Health", typeof(Game.Player)) gives "Cannot register
            // property 'Health' for type 'System.Int32' to 'Game.Player'."
            return new InvalidOperationException("Cannot register property '{0}' for type '{1}' to '{2}'.".FormatInvariant(name, typeof(T).FullName, ownerType.FullName), ex);
        }

        #endregion
    }
}
