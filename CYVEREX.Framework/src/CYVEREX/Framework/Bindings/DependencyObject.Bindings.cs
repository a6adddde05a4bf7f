using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using TalriTia.Net.Annotations;
using TalriTia.Net.Extensions;
using CYVEREX.Framework.Serialization;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    ///     Base class for objects that own dependency properties and take part in bindings.
    /// </summary>
    public abstract class DependencyObject : ReusableObject
    {
        #region Fields

        /// <summary>
        ///     The current <see cref="Binding{TValue}" />s for this <see cref="DependencyObject" />.
        /// </summary>
        [CanBeNull]
        [SerializerIgnore]
        private Dictionary<DependencyProperty, IBindingExpression> bindingExpressions;

        /// <summary>
        ///     The value objects of the dependency properties used by this <see cref="DependencyObject" />.
        /// </summary>
        [SerializerIgnore]
        [CanBeNull]
        private Dictionary<DependencyProperty, DependencyPropertyValueBase> dependencyPropertyValues;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets all dependency properties registered for the type of this <see cref="DependencyObject" />.
        /// </summary>
        [NotNull]
        [XmlIgnore]
        [SerializerIgnore]
        public Dictionary<string, DependencyProperty> DependencyProperties
        {
            // Looked up in the registry by the runtime type on every access. No per-instance copy
            // is kept.
            get
            {
                return DependencyProperty.GetProperties(GetType());
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Clears all <see cref="Binding{TValue}" />s for this <see cref="DependencyObject" />.
        /// </summary>
        public void ClearAllBindings()
        {
            // The dictionary stays null until the first SetBinding on this object.
            if (this.bindingExpressions == null)
            {
                return;
            }

            // Iterates over a snapshot, because each ClearBinding calls UnbindFromSource, which
            // removes entries from this same dictionary. Enumerating the live Values would throw
            // InvalidOperationException.
            foreach (IBindingExpression bindingExpression in this.bindingExpressions.Values.ToList())
            {
                bindingExpression.ClearBinding();
            }
        }

        /// <summary>
        ///     Clears the <see cref="Binding{TValue}" /> for the specified <paramref name="property" /> for this
        ///     <see cref="DependencyObject" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the <paramref name="property" /> source value.</typeparam>
        /// <param name="property">The <see cref="DependencyProperty{TValue}" /> which <see cref="Binding{TValue}" /> to clear.</param>
        public void ClearBinding<TValue>([NotNull] DependencyProperty<TValue> property)
        {
            // Returns without action if the property has no binding, or if the stored expression
            // has a different value type.
            IBindingExpression expression = GetBindingExpression(property);
            if (expression == null)
            {
                return;
            }

            expression.ClearBinding();
        }

        /// <summary>
        ///     Gets the <see cref="Binding{TValue}" /> for the specified <paramref name="property" /> for this
        ///     <see cref="DependencyObject" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the <paramref name="property" /> source value.</typeparam>
        /// <param name="property">The <see cref="DependencyProperty{TValue}" /> which <see cref="Binding{TValue}" /> to clear.</param>
        /// <returns>The <see cref="Binding{TValue}" />.</returns>
        [CanBeNull]
        public Binding<TValue> GetBinding<TValue>([NotNull] DependencyProperty<TValue> property)
        {
            // Returns null both when the property is unbound and when the stored expression is not
            // a BindingExpression of TValue.
            BindingExpression<TValue> expression = GetBindingExpression(property);
            if (expression == null)
            {
                return null;
            }

            return expression.ParentBinding;
        }

        /// <summary>
        ///     Returns the <see cref="BindingExpression{TValue}" /> for the specified <paramref name="property" /> for this
        ///     <see cref="DependencyObject" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the <paramref name="property" /> source value.</typeparam>
        /// <param name="property">The <see cref="DependencyProperty{TValue}" /> to return the <see cref="BindingExpression{TValue}" /> for.</param>
        /// <returns>The <see cref="Bindings.BindingExpression{TValue}" />.</returns>
        [CanBeNull]
        public BindingExpression<TValue> GetBindingExpression<TValue>([NotNull] DependencyProperty<TValue> property)
        {
            BindingExpression<TValue> result = null;

            if (this.bindingExpressions != null && this.bindingExpressions.ContainsKey(property))
            {
                // The `as` cast yields null rather than throwing on a value-type mismatch.
                result = this.bindingExpressions[property] as BindingExpression<TValue>;
            }

            return result;
        }

        /// <summary>
        ///     Gets the <see cref="DependencyPropertyValue{TValue}" /> for the specified <paramref name="dependencyProperty" />
        ///     for this <see cref="DependencyObject" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the value for the property.</typeparam>
        /// <param name="dependencyProperty">The dependency property to return the value object for.</param>
        /// <returns>The <see cref="DependencyPropertyValue{TValue}" />.</returns>
        /// <exception cref="InvalidOperationException">
        ///     The specified <paramref name="dependencyProperty" /> is not registered for the type of this
        ///     <see cref="DependencyObject" />. Call <see cref="DependencyProperty.Register{T}(string,Type)" /> first.
        /// </exception>
        [NotNull]
        public DependencyPropertyValue<TValue> GetDependencyPropertyValue<TValue>(
            [NotNull] DependencyProperty<TValue> dependencyProperty)
        {
            // Properties are accepted only if registered for this object's runtime type. Otherwise
            // this throws InvalidOperationException.
            if (!DependencyProperty.IsOwner(GetType(), dependencyProperty))
            {
                string exMsg = "The dependency property could not be found in DependencyProperty.Properties. "
                    + "Call DependencyProperty.Register<T>(string, Type[, T]) first."
                    + "This exception can be caused if the property was registered in a different type than "
                    + "the DependencyObject it's being used in. Type: {0}."
                    .FormatInvariant(GetType().Name);
                throw new InvalidOperationException(exMsg);
            }

            if (this.dependencyPropertyValues == null)
            {
                this.dependencyPropertyValues = new Dictionary<DependencyProperty, DependencyPropertyValueBase>();
            }

            // Each property gets exactly one value object per DependencyObject, created on first
            // use and cached. Bindings attach handlers to that instance, so it must not be
            // replaced.
            if (!this.dependencyPropertyValues.ContainsKey(dependencyProperty))
            {
                var created = dependencyProperty.GetPropertyValue(this);
                this.dependencyPropertyValues.Add(dependencyProperty, created);
                return created;
            }

            // The cast holds because the entry was created for this typed property by the branch
            // above.
            return (DependencyPropertyValue<TValue>)this.dependencyPropertyValues[dependencyProperty];
        }

        /// <summary>
        ///     Determines whether the specified <paramref name="dependencyProperty" /> currently has a binding.
        /// </summary>
        /// <typeparam name="TValue">The type of the value for the property.</typeparam>
        /// <param name="dependencyProperty">The dependency property to check for a binding.</param>
        /// <returns>
        ///     <c>true</c> if the specified <paramref name="dependencyProperty" /> is currently bound; otherwise,
        ///     <c>false</c> .
        /// </returns>
        public bool IsDataBound<TValue>([NotNull] DependencyProperty<TValue> dependencyProperty)
        {
            // Also false when the stored expression has a different value type.
            return GetBindingExpression(dependencyProperty) != null;
        }

        /// <summary>
        ///     Sets the <see cref="Binding{TValue}" /> on the specified <paramref name="dependencyProperty" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the value for the property.</typeparam>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="binding">The binding.</param>
        /// <returns>A <see cref="BindingExpression{TValue}" />.</returns>
        [NotNull]
        public BindingExpression<TValue> SetBinding<TValue>(
            [NotNull] DependencyProperty<TValue> dependencyProperty, 
            [NotNull] Binding<TValue> binding)
        {
            // By the time this returns, the expression already has its handlers and subscriptions
            // in place and has copied the source value into this object. It is recorded below.
            BindingExpression<TValue> expression = binding.CreateExpression(this, dependencyProperty);

            if (this.bindingExpressions == null)
            {
                this.bindingExpressions = new Dictionary<DependencyProperty, IBindingExpression>();
            }

            // Add throws ArgumentException if the property already has a binding. Clear the
            // existing one first.
            this.bindingExpressions.Add(dependencyProperty, expression);
            // Runs only after the entry is stored, so the hook sees this property as bound.
            OnBoundToSource(dependencyProperty, expression);
            return expression;
        }

        /// <summary>
        ///     Binds the specified <paramref name="dependencyProperty" /> to another <paramref name="source" />'s
        ///     <paramref name="sourceProperty" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the value for the property.</typeparam>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="source">The source.</param>
        /// <param name="sourceProperty">The source property which we are binding to.</param>
        /// <returns>A <see cref="BindingExpression{TValue}" />.</returns>
        [NotNull]
        public BindingExpression<TValue> SetBinding<TValue>(
            [NotNull] DependencyProperty<TValue> dependencyProperty, 
            [NotNull] DependencyObject source, 
            [NotNull] DependencyProperty<TValue> sourceProperty)
        {
            // BindingMode.Default behaves as OneWay.
            return SetBinding(dependencyProperty, source, sourceProperty, BindingMode.Default);
        }

        /// <summary>
        ///     Binds the specified <paramref name="dependencyProperty" /> to another <paramref name="source" />'s
        ///     <paramref name="sourceProperty" />.
        /// </summary>
        /// <typeparam name="TValue">The type of the value for the property.</typeparam>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="source">The source.</param>
        /// <param name="sourceProperty">The source property which we are binding to.</param>
        /// <param name="bindingMode">One of the <see cref="BindingMode" /> values.</param>
        /// <returns>A <see cref="BindingExpression{TValue}" />.</returns>
        [NotNull]
        public BindingExpression<TValue> SetBinding<TValue>(
            [NotNull] DependencyProperty<TValue> dependencyProperty, 
            [NotNull] DependencyObject source, 
            [NotNull] DependencyProperty<TValue> sourceProperty, 
            BindingMode bindingMode)
        {
            Binding<TValue> binding = sourceProperty.CreateBinding(source, bindingMode);
            return SetBinding(dependencyProperty, binding);
        }

        /// <summary>
        ///     Returns a user-readable string that can be used to uniquely identify this item in the context of the object's
        ///     description.
        /// </summary>
        /// <returns>A user-readable string.</returns>
        public override string ToDebugVisualizerString()
        {
            // A null, empty or whitespace Id shows as "no-id", for example "Player::no-id".
            return "{0}::{1}".FormatInvariant(GetType().Name, string.IsNullOrWhiteSpace(Id) ? "no-id" : Id);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        ///     Removes the binding for the specified <paramref name="dependencyProperty" /> from this
        ///     <see cref="DependencyObject" />, without clearing the binding expression itself.
        /// </summary>
        /// <typeparam name="TValue">The type of the value contained in the <paramref name="dependencyProperty" />.</typeparam>
        /// <param name="dependencyProperty">The dependency property.</param>
        [SuppressMessage(
            "Microsoft.Reliability", 
            "CA2000:Dispose objects before losing scope", 
            Justification = "Disposed anyway.")]
        internal void UnbindFromSource<TValue>([NotNull] DependencyProperty<TValue> dependencyProperty)
        {
            // Only the bookkeeping entry is removed here. Handlers are detached by
            // BindingExpression.ClearBinding, which is what calls this method.
            if (this.bindingExpressions == null)
            {
                return;
            }

            IBindingExpression bindingExpression;

            if (!this.bindingExpressions.TryGetValue(dependencyProperty, out bindingExpression))
            {
                return;
            }

            this.bindingExpressions.Remove(dependencyProperty);
            // Runs only when an entry was actually removed.
            OnUnboundFromSource(dependencyProperty, bindingExpression);
        }

        #endregion

        #region Protected Internal Methods

        /// <summary>
        ///     Called when a binding is cleared on this <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="dependencyProperty">The target property.</param>
        /// <param name="bindingExpression">The binding expression.</param>
        protected internal virtual void OnBindingCleared(
            [NotNull] DependencyProperty dependencyProperty, 
            [NotNull] IBindingExpression bindingExpression)
        {
        }

        /// <summary>
        ///     Called when a binding is set on this <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="targetProperty">The target property.</param>
        /// <param name="bindingExpression">The binding expression.</param>
        protected internal virtual void OnBindingSet(
            [NotNull] DependencyProperty targetProperty, 
            [NotNull] IBindingExpression bindingExpression)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        ///     Called when this <see cref="DependencyObject" /> becomes the binding source.
        /// </summary>
        /// <param name="dependencyProperty">The source dependency property.</param>
        /// <param name="bindingExpression">The binding expression.</param>
        protected virtual void OnBoundToSource(
            [NotNull] DependencyProperty dependencyProperty, 
            [NotNull] IBindingExpression bindingExpression)
        {
        }

        /// <summary>
        ///     Called when this <see cref="DependencyObject" /> is disposed.
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c>, if called from <see cref="IDisposable.Dispose" />; <c>false</c> if called from
        ///     finalizer.
        /// </param>
        protected override void OnDisposed(bool disposing)
        {
            // Must run before the value objects are disposed, because clearing a binding removes
            // handlers from those same value objects.
            ClearAllBindings();
            if (this.dependencyPropertyValues == null)
            {
                return;
            }

            foreach (DependencyPropertyValueBase item in this.dependencyPropertyValues.Values)
            {
                item.Dispose();
            }

            // Cleared after the loop, since changing the dictionary inside the foreach would
            // throw.
            this.dependencyPropertyValues.Clear();
        }

        /// <summary>
        ///     Called when the <paramref name="bindingExpression" /> to this <see cref="DependencyObject" /> is unbound by
        ///     <paramref name="dependencyProperty" />.
        /// </summary>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="bindingExpression">The binding expression.</param>
        protected virtual void OnUnboundFromSource(
            [NotNull] DependencyProperty dependencyProperty, 
            [NotNull] IBindingExpression bindingExpression)
        {
        }

        #endregion
    }
}
