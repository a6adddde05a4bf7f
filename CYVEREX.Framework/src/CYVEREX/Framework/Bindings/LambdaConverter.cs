/*
 * Value converter built from optional delegates. Which delegates are supplied decides the binding
 * direction. A missing direction is replaced by a delegate that throws NotSupportedException, so
 * only the supported directions can run.
 */
using System;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Bindings
{
    public class LambdaConverter<TInputValue, TOutputValue> : ValueConverterBase<TInputValue, TOutputValue>
    {
        private readonly BindingMode _mode;
        private Func<TOutputValue, TInputValue> _convertBackFunction;
        private Func<TInputValue, TOutputValue> _convertFunction;

        public LambdaConverter(
            [CanBeNull] Func<TInputValue, TOutputValue> convertFunction,
            [CanBeNull] Func<TOutputValue, TInputValue> convertBackFunction,
            [CanBeNull] Func<TOutputValue, TOutputValue, bool> outputValueEqualityComparer,
            bool unbindAutomatically)
            : base(outputValueEqualityComparer, unbindAutomatically)
        {
            // Examples: both functions give TwoWay, only convertFunction gives OneWay, and only
            // convertBackFunction gives OneWayToSource. Both null also gives OneWayToSource,
            // because only convertFunction is tested.
            if (convertFunction != null && convertBackFunction != null)
                _mode = BindingMode.TwoWay;
            else if (convertFunction == null)
                _mode = BindingMode.OneWayToSource;
            else
                _mode = BindingMode.OneWay;

            _convertFunction = convertFunction ?? (a => throw new NotSupportedException());
            _convertBackFunction = convertBackFunction ?? (a => throw new NotSupportedException());
        }

        public override BindingMode BindingMode => _mode;

        protected override void ConvertInputValue(TInputValue oldValue, TInputValue newValue)
        {
            // Only the new value is converted; the old value is ignored.
            OutputValue = _convertFunction(newValue);
        }

        protected override void ConvertOutputValue(TOutputValue oldValue, TOutputValue newValue)
        {
            InputValue = _convertBackFunction(newValue);
        }

        protected override void OnDisposed(bool disposing)
        {
            base.OnDisposed(disposing);

            // Cleared after the base cleanup; a conversion attempted after disposal would call a
            // null delegate.
            _convertBackFunction = null;
            _convertFunction = null;
        }
    }
}
