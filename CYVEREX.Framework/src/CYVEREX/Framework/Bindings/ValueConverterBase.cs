using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    /// Represents the abstract base implementation for all value converters.
    /// </summary>
    /// <typeparam name="TInputValue">The type of the input value.</typeparam>
    /// <typeparam name="TOutputValue">The type of the output value.</typeparam>
    /// <remarks>
    /// <para>
    /// The abstract <see cref="ValueConverterBase{TInputValue,TOutputValue}"/> class represents the abstract base implementation
    /// for all value converters. A valid value converter implementation shuold be define
    /// public readonly static <see cref="DependencyProperty"/> instance per every input property and per every output property, for example:
    /// <code>
    /// public static readonly DependencyProperty{TInputValue} XProperty = DependencyProperty.Register(nameof(X), typeof(XyzConvertor),
    ///     new PropertyMetadata{TInputValue}());
    /// 
    /// public static readonly DependencyProperty{TOutputValue} YProperty = DependencyProperty.Register(nameof(Y), typeof(XyzConvertor),
    ///     new PropertyMetadata{TOutputValue}());
    /// </code>
    /// Additionally implementation must override the abstract
    /// <see cref="ValueConverterBase{TInputValue,TOutputValue}.ConvertInputValue"/> and
    /// <see cref="ValueConverterBase{TInputValue,TOutputValue}.ConvertOutputValue"/>.
    /// </para>
    /// </remarks>
    public abstract class ValueConverterBase<TInputValue, TOutputValue> : DependencyObject
    {
        /// <summary>
        /// Identifies the <see cref="ValueConverterBase{TInputValue,TOutputValue}.InputValue"/> dependency property.
        /// Implementation must define this field per every input property.
        /// </summary>
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "As designed.")]
        public static readonly DependencyProperty<TInputValue> InputValueProperty 
            = DependencyProperty.Register<TInputValue>(nameof(InputValue), typeof(ValueConverterBase<TInputValue,TOutputValue>),
            new PropertyMetadata<TInputValue>((a, b) => object.Equals(a, b)));

        /// <summary>
        /// Identifies the <see cref="ValueConverterBase{TInputValue,TOutputValue}.OutputValue"/> dependency property.
        /// Implementation must define this field per every output property.
        /// </summary>
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "As designed.")]
        public static readonly DependencyProperty<TOutputValue> OutputValueProperty
            = DependencyProperty.Register<TOutputValue>(nameof(OutputValue), typeof(ValueConverterBase<TInputValue, TOutputValue>), 
            new PropertyMetadata<TOutputValue>((a, b) => object.Equals(a, b)));
        
        private readonly DependencyPropertyValue<TInputValue> inputValue;
        private readonly DependencyPropertyValue<TOutputValue> outputValue;
        /// <summary>
        /// One guard serves both directions. While one conversion runs, the value it writes to the
        /// other property raises that property's callback, which returns at once, so input and
        /// output never convert back and forth without end.
        /// </summary>
        private bool inValueChanging;
        private readonly bool unbindAutomatically;
        /// <summary>
        /// Counts the live bindings that use OutputValueProperty as their source. It is kept only
        /// when unbindAutomatically is true. When it drops back to zero in OnBindingCleared, the
        /// converter disposes itself.
        /// </summary>
        private int referenceCounter;

        /// <summary>
        /// Gets the binding mode for the <see cref="ValueConverterBase{TInputValue,TOutputValue}.OutputValue"/>.
        /// Implementation must define its own accessor.
        /// </summary>
        [UsedImplicitly]
        public abstract BindingMode BindingMode { get; }
        /// <summary>
        /// Runs when InputValue changes outside a conversion. Any OutputValue written here does not
        /// call ConvertOutputValue.
        /// </summary>
        protected abstract void ConvertInputValue(TInputValue oldValue, TInputValue newValue);
        /// <summary>
        /// Runs when OutputValue changes outside a conversion. Any InputValue written here does not
        /// call ConvertInputValue.
        /// </summary>
        protected abstract void ConvertOutputValue(TOutputValue oldValue, TOutputValue newValue);

        /// <summary>
        /// Initializes a new instance of ValueConverterBase{TInputValue,TOutputValue} class.
        /// </summary>
        protected ValueConverterBase([CanBeNull] Func<TOutputValue, TOutputValue, bool> outputValueEqualityComparer, bool unbindAutomatically)
        {
            this.unbindAutomatically = unbindAutomatically;
            
            this.inputValue = GetDependencyPropertyValue(InputValueProperty);
            this.inputValue.AddValueChangedCallback(InputValueChanged);

            this.outputValue = GetDependencyPropertyValue(OutputValueProperty);
            this.outputValue.AddValueChangedCallback(OutputValueChanged);
            
            // With no comparer given, the default comparer is used. The default exists only for
            // primitive and IEquatable types, so any other output type fails here at construction
            // rather than at the first change.
            if (outputValueEqualityComparer == null)
            {
                outputValueEqualityComparer = PropertyMetadataBase.TryGetDefaultValueComparer<TOutputValue>();
                if (outputValueEqualityComparer == null)
                {
                    var message = string.Format(CultureInfo.InvariantCulture, "The output value type {0} must be either primitive type or implement IEquatable{0} interface.",
                        typeof(TOutputValue).FullName);
                    throw new InvalidOperationException(message);
                }
            }
            this.outputValue.EqualityComparer = outputValueEqualityComparer;
        }

        /// <summary>
        /// Gets or sets the <see cref="ValueConverterBase{TInputValue,TOutputValue}"/> input value.
        /// </summary>
        protected TInputValue InputValue
        {
            get { return this.inputValue.Value; }
            set { this.inputValue.Value = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ValueConverterBase{TInputValue,TOutputValue}"/> output value.
        /// </summary>
        protected TOutputValue OutputValue
        {
            get { return this.outputValue.Value; }
            set { this.outputValue.Value = value; }
        }

        /// <summary>
        /// Gets a value, indicating whether the value converter should dispose itself automatically once it is unbound.
        /// </summary>
        [UsedImplicitly]
        protected bool UnbindAutomatically
        {
            get { return this.unbindAutomatically; }
        }

        protected internal override void OnBindingCleared(DependencyProperty dependencyProperty, IBindingExpression bindingExpression)
        {
            base.OnBindingCleared(dependencyProperty, bindingExpression);
            // Only bindings that read this converter's output count towards self-disposal. Other
            // bindings, or any binding when automatic unbinding is off, stop after the base call.
            if (this.unbindAutomatically == false || bindingExpression.SourceProperty != OutputValueProperty)
            {
                return;
            }
            // Pairs with the increment in OnBindingSet. Clearing the last output binding disposes
            // the converter.
            this.referenceCounter--;
            if (this.referenceCounter == 0)
            {
                Dispose();
            }
        }

        protected internal override void OnBindingSet(DependencyProperty targetProperty, IBindingExpression bindingExpression)
        {
            // Mirrors the test in OnBindingCleared, so increments and decrements cover the same
            // set of bindings.
            if (this.unbindAutomatically && bindingExpression.SourceProperty == OutputValueProperty)
            {
                this.referenceCounter++;
            }
        }
        
        /// <summary>
        /// Called when an existing data binding is cleared.
        /// </summary>
        /// <param name="dependencyProperty">The <see cref="DependencyProperty"/> that was bound to.</param>
        /// <param name="bindingExpression">The <see cref="IBindingExpression"/> that was used for the binding.</param>
        protected override void OnUnboundFromSource(DependencyProperty dependencyProperty, IBindingExpression bindingExpression)
        {
            // Losing the input binding disposes the converter at once, however many output
            // bindings are still counted.
            if (this.unbindAutomatically && dependencyProperty == InputValueProperty)
            {
                Dispose();
            } 
        }

        /// <summary>
        /// Called when a data binding is set.
        /// </summary>
        /// <param name="dependencyProperty">The <see cref="DependencyProperty"/> that was bound to.</param>
        /// <param name="bindingExpression">The <see cref="IBindingExpression"/> that was used for the binding.</param>
        protected override void OnBoundToSource(DependencyProperty dependencyProperty, IBindingExpression bindingExpression)
        {
            if (dependencyProperty != InputValueProperty)
            {
                return;
            }

            // This cast assumes any binding onto InputValueProperty is a
            // BindingExpression<TInputValue>. Another expression type throws InvalidCastException.
            var inputValueBindingExpression = (BindingExpression<TInputValue>) bindingExpression;
            // Takes the comparer from the source property's metadata, so an input change is
            // detected by the same equality rule the source uses.
            this.inputValue.EqualityComparer = inputValueBindingExpression.SourceProperty.GetMetadata(inputValueBindingExpression.Source).EqualityComparer;
        }

        private void InputValueChanged(TInputValue oldValue, TInputValue newValue)
        {
            if (this.inValueChanging)
            {
                return;
            }
            this.inValueChanging = true;
            ConvertInputValue(oldValue, newValue);
            this.inValueChanging = false;
        }
        
        private void OutputValueChanged(TOutputValue oldValue, TOutputValue newValue)
        {
            if (this.inValueChanging)
            {
                return;
            }
            this.inValueChanging = true;
            ConvertOutputValue(oldValue, newValue);
            this.inValueChanging = false;
        }
    }
}
