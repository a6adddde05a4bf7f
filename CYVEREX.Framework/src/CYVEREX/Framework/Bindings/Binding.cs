using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    ///     Describes a binding between a source and target dependency property.
    /// </summary>
    /// <typeparam name="TValue">Value type of the source and property properties.</typeparam>
    public sealed class Binding<TValue> : IBinding
    {
        #region Fields

        /// <summary>
        ///     The weak reference to the source <see cref="DependencyObject" />.
        /// </summary>
        [NotNull]
        private readonly WeakReference sourceReference;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Binding{TValue}" /> class.
        /// </summary>
        /// <param name="source">The source <see cref="DependencyObject" /> to bind to.</param>
        /// <param name="sourceProperty">An enabled <see cref="DependencyProperty" /> for binding.</param>
        /// <param name="mode">One of the supported <see cref="BindingMode" /> values.</param>
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1506:Avoid excessive class coupling",
            Justification = "As designed.")]
        public Binding([NotNull] DependencyObject source, [NotNull] DependencyProperty<TValue> sourceProperty, BindingMode mode)
        {
            Mode = mode;
            // Held weakly so a binding never keeps its source alive. Once the source is collected,
            // Source returns null.
            this.sourceReference = new WeakReference(source);
            SourceProperty = sourceProperty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets binding data flow direction.
        /// </summary>
        public BindingMode Mode { get; private set; }

        /// <summary>
        ///     Gets the source <see cref="DependencyObject" />.
        /// </summary>
        [CanBeNull]
        public DependencyObject Source
        {
            get
            {
                // Returns null for a collected source. Every caller that reads Source must handle
                // null.
                if (!sourceReference.IsAlive)
                {
                    return null;
                }

                return (DependencyObject)sourceReference.Target;
            }
        }

        /// <summary>
        ///     Gets the source dependency property binding path.
        /// </summary>
        [NotNull]
        public DependencyProperty<TValue> SourceProperty { get; private set; }

        #endregion

        #region Public Explicit Methods

        /// <summary>
        ///     Gets the <see cref="DependencyProperty" /> that binding points to.
        /// </summary>
        DependencyProperty IBinding.SourceProperty
        {
            get
            {
                // The explicit interface member exposes the same typed property through the
                // non-generic IBinding view.
                return SourceProperty;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        ///     Creates the <see cref="BindingExpression{TTargetValue}" />, that is the protentially usable instance of
        ///     <see cref="Binding{TSourceValue}" />, that reflects bind from source <see cref="DependencyObject" /> to target
        ///     <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="target">The target <see cref="DependencyObject" />.</param>
        /// <param name="targetProperty">The target <see cref="DependencyProperty" /> binding path.</param>
        /// <returns>The <see cref="BindingExpression{TTargetValue}" /> as result.</returns>
        [NotNull]
        [SuppressMessage(
            "Microsoft.Reliability", 
            "CA2000:Dispose objects before losing scope", 
            Justification = "Disposed on target object disposed.")]
        internal BindingExpression<TValue> CreateExpression(
            [NotNull] DependencyObject target, 
            [NotNull] DependencyProperty<TValue> targetProperty)
        {
            // The expression wires itself up inside its constructor: handlers, Disposed
            // subscriptions and the initial push. It reads Source there, so the source must still
            // be alive when this is called. The caller is responsible for recording the returned
            // expression.
            return new BindingExpression<TValue>(target, targetProperty, this);
        }

        #endregion
    }
}
