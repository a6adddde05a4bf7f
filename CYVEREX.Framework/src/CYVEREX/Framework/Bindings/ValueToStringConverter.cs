/*
 * Turns each new input value into text by letting a caller-supplied handler write it into the
 * ObservableStringBuilder created at construction. That builder stays the output for the
 * converter's lifetime. Input changes reach ConvertInputValue through the base class, which clears
 * the builder and refills it in place. Changes on the output side are ignored, matching the OneWay
 * binding mode.
 */
using System;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Collections;

namespace CYVEREX.Framework.Bindings
{
    [UsedImplicitly(ImplicitUseKindFlags.Access | ImplicitUseKindFlags.Assign | ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
    public sealed class ValueToStringConverter<TValue> : ValueConverterBase<TValue,ObservableStringBuilder>
    {
        private Action<ObservableStringBuilder, TValue> handler;

        /// <summary>
        /// Initializes a new instance whose <paramref name="handler"/> writes each input value into the output builder.
        /// </summary>
        public ValueToStringConverter([NotNull] Action<ObservableStringBuilder, TValue> handler, bool unbindAutomatically)
            : base((a, b) => ReferenceEquals(a, b), unbindAutomatically)
        {
            this.handler = handler;
            // Output equality is by reference, through the comparer passed to the base. Each
            // conversion mutates this same instance rather than assigning a new output value.
            OutputValue = new ObservableStringBuilder();
        }

        public override BindingMode BindingMode
        {
            get { return BindingMode.OneWay; }
        }
        
        protected override void ConvertInputValue(TValue oldValue, TValue newValue)
        {
            // The clear and the handler's writes happen while change events are suppressed.
            // RestoreChangeEvent runs only if the handler returns without throwing.
            OutputValue.SuppressChangeEvent();
            OutputValue.Clear();
            this.handler(OutputValue, newValue);
            OutputValue.RestoreChangeEvent();

        }
        
        protected override void ConvertOutputValue([CanBeNull] ObservableStringBuilder oldValue, [CanBeNull] ObservableStringBuilder newValue) { }

        protected override void OnDisposed(bool disposing)
        {
            if (disposing)
            {
                this.handler = null;
                if (OutputValue != null)
                {
                    OutputValue.Dispose();
                }
            }
            base.OnDisposed(disposing);
        }
    }
}
