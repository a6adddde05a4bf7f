using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    ///     Provides useful extension methods for the <see cref="DependencyObject" /> class.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public static class DependencyObjectExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Binds the specified <paramref name="dependencyProperty" /> to another <paramref name="source" />'s
        ///     <paramref name="sourceProperty" />, using custom <paramref name="converter" />.
        /// </summary>
        /// <typeparam name="TInputValue">The type of the source value.</typeparam>
        /// <typeparam name="TOutputValue">The type of the target value.</typeparam>
        /// <param name="target">The <see cref="DependencyObject" /> to bind <paramref name="dependencyProperty" /> on.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="source">The <see cref="DependencyObject" /> to take value from.</param>
        /// <param name="sourceProperty">The source <see cref="DependencyProperty" />.</param>
        /// <param name="converter">The <see cref="ValueConverterBase{TInputValue,TOutputValue}" /> instance.</param>
        /// <returns>
        ///     A <see cref="BindingExpression{TValue}" /> instance holding values.
        /// </returns>
        [NotNull]
        public static BindingExpression<TOutputValue> SetBinding<TInputValue, TOutputValue>(
            [NotNull] this DependencyObject target, 
            [NotNull] DependencyProperty<TOutputValue> dependencyProperty, 
            [NotNull] DependencyObject source, 
            [NotNull] DependencyProperty<TInputValue> sourceProperty, 
            [NotNull] ValueConverterBase<TInputValue, TOutputValue> converter)
        {
            // Uses the mode stored on the converter.
            return target.SetBinding(dependencyProperty, source, sourceProperty, converter, converter.BindingMode);
        }

        /// <summary>
        ///     Binds the specified <paramref name="dependencyProperty" /> to another <paramref name="source" />'s
        ///     <paramref name="sourceProperty" />, using custom <paramref name="converter" />.
        /// </summary>
        /// <typeparam name="TInputValue">The type of the source value.</typeparam>
        /// <typeparam name="TOutputValue">The type of the target value.</typeparam>
        /// <param name="target">The <see cref="DependencyObject" /> to bind <paramref name="dependencyProperty" /> on.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="source">The <see cref="DependencyObject" /> to take value from.</param>
        /// <param name="sourceProperty">The source <see cref="DependencyProperty" />.</param>
        /// <param name="converter">The <see cref="ValueConverterBase{TInputValue,TOutputValue}" /> instance.</param>
        /// <param name="bindingMode">One of the <see cref="BindingMode" /> values.</param>
        /// <returns>
        ///     A <see cref="BindingExpression{TValue}" /> instance holding values.
        /// </returns>
        [NotNull]
        public static BindingExpression<TOutputValue> SetBinding<TInputValue, TOutputValue>(
            [NotNull] this DependencyObject target, 
            [NotNull] DependencyProperty<TOutputValue> dependencyProperty, 
            [NotNull] DependencyObject source, 
            [NotNull] DependencyProperty<TInputValue> sourceProperty, 
            [NotNull] ValueConverterBase<TInputValue, TOutputValue> converter, 
            BindingMode bindingMode)
        {
            // The converter's input is bound only once. If it is already bound, the given source
            // and sourceProperty are ignored and the converter keeps its first source. Sharing one
            // converter between several targets therefore shares that first source too.
            if (converter.GetBinding(ValueConverterBase<TInputValue, TOutputValue>.InputValueProperty) == null)
            {
                converter.SetBinding(
                    ValueConverterBase<TInputValue, TOutputValue>.InputValueProperty, 
                    source, 
                    sourceProperty, 
                    bindingMode);
            }

            // The target is bound to the converter's output with the same mode as the input, so
            // data passes source → InputValue → OutputValue → target.
            return target.SetBinding(
                dependencyProperty, 
                converter, 
                ValueConverterBase<TInputValue, TOutputValue>.OutputValueProperty, 
                bindingMode);
        }

        /// <summary>
        ///     Sets the binding through converter function.
        /// </summary>
        /// <typeparam name="TInputValue">The type of the input value.</typeparam>
        /// <typeparam name="TOutputValue">The type of the output value.</typeparam>
        /// <param name="target">The <see cref="DependencyObject" /> to bind <paramref name="dependencyProperty" /> on.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="source">The <see cref="DependencyObject" /> to take value from.</param>
        /// <param name="sourceProperty">The source <see cref="DependencyProperty" />.</param>
        /// <param name="convertFunction">The convert function delegate.</param>
        /// <returns>The <see cref="BindingExpression{TValue}" />.</returns>
        [NotNull]
        [SuppressMessage(
            "Microsoft.Reliability", 
            "CA2000:Dispose objects before losing scope", 
            Justification = "As designed.")]
        public static BindingExpression<TOutputValue> SetBinding<TInputValue, TOutputValue>(
            [NotNull] this DependencyObject target, 
            [NotNull] DependencyProperty<TOutputValue> dependencyProperty, 
            [NotNull] DependencyObject source, 
            [NotNull] DependencyProperty<TInputValue> sourceProperty, 
            [NotNull] Func<TInputValue, TOutputValue> convertFunction)
        {
            // A new converter is created on every call, so its input is never bound yet and the
            // check in the converter overload always binds it. The equality comparer comes from
            // this target's metadata for dependencyProperty.
            var oneWayConverter = new LambdaConverter<TInputValue, TOutputValue>(
                convertFunction, 
                null, 
                dependencyProperty.GetMetadata(target).EqualityComparer, 
                true);
            // Always OneWay, whatever mode the caller may have intended.
            return target.SetBinding(
                dependencyProperty, source, sourceProperty, oneWayConverter, BindingMode.OneWay);
        }

        #endregion
    }
}
