/*
 * Typed dependency property that carries one metadata instance, registers extra owner types, and
 * creates bindings and per-object value holders. A fresh value holder is built for each object
 * after its type is validated against the property's owner type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    [PublicAPI]
    public sealed class DependencyProperty<TValue> : DependencyProperty
    {
        private readonly PropertyMetadata<TValue> metadata;

        internal DependencyProperty(
            [NotNull] string name,
            [NotNull] Type ownerType,
            [NotNull] Type propertyType,
            [NotNull] PropertyMetadata<TValue> metadata)
            : base(name, ownerType, propertyType)
        {
            this.metadata = metadata;
        }

        [NotNull]
        public DependencyProperty<TValue> AddOwner([NotNull] Type ownerType)
        {
            // The registry may return a different instance than this one, and its result is cast
            // back to the typed property.
            return (DependencyProperty<TValue>)Registry.AddItem(ownerType, this);
        }

        [NotNull]
        public PropertyMetadata<TValue> GetMetadata([NotNull] DependencyObject dependencyObject)
        {
            return metadata;
        }

        [NotNull]
        internal Binding<TValue> CreateBinding([NotNull] DependencyObject target, BindingMode mode)
        {
            return new Binding<TValue>(target, this, mode);
        }

        [NotNull]
        internal DependencyPropertyValue<TValue> GetPropertyValue([NotNull] DependencyObject owner)
        {
            // Validates the owner's runtime type against OwnerType before anything is created.
            // Each call returns a new holder starting at the metadata default.
            TypeRegistry<DependencyProperty, DependencyObject>.ValidateTypePair(owner.GetType(), OwnerType);
            return new DependencyPropertyValue<TValue>(this, owner);
        }
    }
}
