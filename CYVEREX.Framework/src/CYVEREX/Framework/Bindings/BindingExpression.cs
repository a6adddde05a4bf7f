using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    ///     Reflects potentially usable (or even already used) instance of <see cref="Binding{TSourceValue}" /> for binding
    ///     <see cref="DependencyObject" />.
    /// </summary>
    public sealed class BindingExpression<TValue> : IBindingExpression
    {
        #region Fields

        /// <summary>
        ///     The <see cref="Bindings.Binding{TValue}" /> that reflects this <see cref="Bindings.BindingExpression{TValue}" />.
        /// </summary>
        private readonly Binding<TValue> rootBinding;

        /// <summary>
        ///     The target <see cref="DependencyProperty{TValue}" />.
        /// </summary>
        private readonly DependencyProperty<TValue> targetProperty;

        /// <summary>
        ///     <see cref="DependencyPropertyValue{TValue}" /> object for <see cref="Binding" /> source.
        /// </summary>
        private DependencyPropertyValue<TValue> sourceValue;

        /// <summary>
        ///     <see cref="DependencyPropertyValue{TValue}" /> object for <see cref="Binding" /> target.
        /// </summary>
        private DependencyPropertyValue<TValue> targetValue;

        /// <summary>
        ///     The current status of the binding.
        /// </summary>
        private BindingStatus status = BindingStatus.Inactive;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Bindings.BindingExpression{TValue}" /> class.
        /// </summary>
        /// <param name="target">The target <see cref="DependencyObject" />.</param>
        /// <param name="targetProperty">The target <see cref="DependencyProperty{TValue}" />.</param>
        /// <param name="binding">The binding.</param>
        internal BindingExpression(
            [NotNull] DependencyObject target, 
            [NotNull] DependencyProperty<TValue> targetProperty, 
            [NotNull] Binding<TValue> binding)
        {
            // Both value objects must be fetched before SetUpdateHandlers, because the handler
            // delegates are built from them. binding.Source is read several times here and must
            // not be null.
            this.targetProperty = targetProperty;
            this.rootBinding = binding;
            this.targetValue = target.GetDependencyPropertyValue(this.targetProperty);
            this.sourceValue = binding.Source.GetDependencyPropertyValue(binding.SourceProperty);
            // Either object being disposed leads to ClearBinding, so the link never outlives one
            // of its ends.
            target.Disposed += OnTargetDisposed;
            binding.Source.Disposed += OnSourceDisposed;
            SetUpdateHandlers();
            this.status = BindingStatus.Active;
            // The initial sync always copies source to target, in every mode including
            // OneWayToSource.
            UpdateTarget();
            // The source is notified last, after handlers are attached and the target already
            // holds the source value.
            binding.Source.OnBindingSet(targetProperty, this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets a reference to the <see cref="Bindings.Binding{TValue}" />-instance, that this
        ///     <see cref="Bindings.BindingExpression{TValue}" /> was derived from.
        /// </summary>
        [NotNull]
        public Binding<TValue> ParentBinding
        {
            get
            {
                return this.rootBinding;
            }
        }

        /// <summary>
        ///     Gets the source <see cref="DependencyProperty" />.
        /// </summary>
        DependencyProperty IBindingExpression.SourceProperty
        {
            get
            {
                return this.rootBinding.SourceProperty;
            }
        }

        /// <summary>
        ///     Gets the source property.
        /// </summary>
        [NotNull]
        public DependencyProperty<TValue> SourceProperty
        {
            get
            {
                return this.rootBinding.SourceProperty;
            }
        }

        /// <summary>
        ///     Gets the source <see cref="DependencyObject" />.
        /// </summary>
        [CanBeNull]
        public DependencyObject Source
        {
            get
            {
                return this.rootBinding.Source;
            }
        }

        /// <summary>
        ///     Gets the binding status.
        /// </summary>
        public BindingStatus Status
        {
            get
            {
                return this.status;
            }
        }

        /// <summary>
        ///     Gets the <see cref="DependencyProperty" />.
        /// </summary>
        DependencyProperty IBindingExpression.TargetProperty
        {
            get
            {
                return this.targetProperty;
            }
        }

        /// <summary>
        ///     Gets the target property.
        /// </summary>
        [NotNull]
        public DependencyProperty<TValue> TargetProperty
        {
            get
            {
                return this.targetProperty;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Updates the source data object.
        /// </summary>
        [UsedImplicitly]
        public void UpdateSource()
        {
            // Valid only while Status is Active. ClearBinding sets both value objects to null.
            this.sourceValue.Value = this.targetValue.Value;
        }

        /// <summary>
        ///     Updates the target data object.
        /// </summary>
        [UsedImplicitly]
        public void UpdateTarget()
        {
            this.targetValue.Value = this.sourceValue.Value;
        }

        #endregion

        #region Public Explicit Methods

        /// <summary>
        ///     Clears the binding.
        /// </summary>
        public void ClearBinding()
        {
            // Makes ClearBinding idempotent. It can be reached from both Disposed handlers and
            // from DependencyObject.ClearBinding, and only the first call does any work.
            if (this.status != BindingStatus.Active)
            {
                return;
            }

            // Must run before the value fields are nulled below, because the Clear*Binding methods
            // rebuild their delegates from sourceValue and targetValue.
            ClearUpdateHandlers();

            DependencyObject target = this.targetValue.DependencyObject;
            if (target != null)
            {
                // UnbindFromSource only removes the dictionary entry and never calls back into
                // this method.
                target.UnbindFromSource(this.targetProperty);
                target.Disposed -= OnTargetDisposed;
            }

            // Source is null if it has been collected. In that case only the target side is
            // detached.
            if (Source != null)
            {
                Source.OnBindingCleared(this.targetProperty, this);
                Source.Disposed -= OnSourceDisposed;
            }

            this.sourceValue = null;
            this.targetValue = null;
            // Detached is terminal. The guard above blocks any later clear, and no method sets
            // Active again.
            this.status = BindingStatus.Detached;
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Attaches the value update handlers according to the binding mode.
        /// </summary>
        private void SetUpdateHandlers()
        {
            // Default is treated exactly like OneWay. A mode not listed here attaches no handler.
            // ClearUpdateHandlers must mirror these cases one for one.
            switch (ParentBinding.Mode)
            {
                case BindingMode.OneWay:
                case BindingMode.Default:
                    // 1-Way binding: Update target from source
                    SetSourceBinding();
                    break;

                case BindingMode.OneWayToSource:
                    // 1-Way Reverse bind: Update source from target
                    SetTargetBinding();
                    break;

                case BindingMode.TwoWay:
                    // 2-Way binding: Update target from source and source from target
                    SetSourceBinding();
                    SetTargetBinding();
                    break;
            }
        }

        /// <summary>
        ///     Sets source to target 1-Way binding.
        /// </summary>
        private void SetSourceBinding()
        {
            // Changes on the source are written into the target through SetValueInternal.
            this.sourceValue.AddChangingHandler(new ByRefHandler<TValue>(this.targetValue.SetValueInternal));
        }

        /// <summary>
        ///     Sets target to source 1-Way binding.
        /// </summary>
        private void SetTargetBinding()
        {
            this.targetValue.AddChangingHandler(new ByRefHandler<TValue>(this.sourceValue.SetValueInternal));
        }

        /// <summary>
        ///     Clears source to target 1-Way binding.
        /// </summary>
        private void ClearSourceBinding()
        {
            // A new delegate over the same instance and method compares equal to the one added in
            // SetSourceBinding.
            this.sourceValue.RemoveChangingHandler(new ByRefHandler<TValue>(this.targetValue.SetValueInternal));
        }

        /// <summary>
        ///     Clears target to source 1-Way binding.
        /// </summary>
        private void ClearTargetBinding()
        {
            // Compares equal to the delegate added in SetTargetBinding, for the same reason as
            // ClearSourceBinding.
            this.targetValue.RemoveChangingHandler(new ByRefHandler<TValue>(this.sourceValue.SetValueInternal));
        }

        /// <summary>
        ///     Handles the <see cref="DependencyObject.Disposed" /> event of the <see cref="Source" />.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1062:Validate arguments of public methods", 
            MessageId = "0", 
            Justification = "Event handler.")]
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1062:Validate arguments of public methods", 
            MessageId = "1", 
            Justification = "Event handler.")]
        private void OnSourceDisposed(
            [NotNull] object sender, 
            [NotNull] EventArgs e)
        {
            ClearBinding();
        }

        /// <summary>
        ///     Handles the <see cref="DependencyObject.Disposed" /> event of the target.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1062:Validate arguments of public methods", 
            MessageId = "0", 
            Justification = "Event handler.")]
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1062:Validate arguments of public methods", 
            MessageId = "1", 
            Justification = "Event handler.")]
        private void OnTargetDisposed(
            [NotNull] object sender, 
            [NotNull] EventArgs e)
        {
            // sender is cast directly, so this handler assumes the target raised the event. The
            // call goes through the target's lookup by property and ends in ClearBinding.
            var target = (DependencyObject)sender;
            target.ClearBinding(this.targetProperty);
        }

        /// <summary>
        ///     Detaches the value update handlers according to the binding mode.
        /// </summary>
        private void ClearUpdateHandlers()
        {
            // Must match SetUpdateHandlers case for case, so that exactly the delegates that were
            // attached are removed.
            switch (ParentBinding.Mode)
            {
                case BindingMode.OneWay:
                case BindingMode.Default:
                    ClearSourceBinding();
                    break;

                case BindingMode.OneWayToSource:
                    ClearTargetBinding();
                    break;

                case BindingMode.TwoWay:
                    ClearSourceBinding();
                    ClearTargetBinding();
                    break;
            }
        }

        #endregion
    }
}
