/*
 * Holds one object's value for one typed dependency property, starts from the metadata's default
 * value and equality comparer, and notifies listeners when the value changes. Public assignments
 * through Value are skipped when the new value equals the current one, but never on the first
 * assignment. Internal assignments through SetValueInternal are never skipped for equality. Both
 * paths store the value, then run value-changed callbacks with old and new values, then run the
 * by-ref changing handlers. A flag drops any assignment that arrives while those callbacks are
 * still running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Bindings
{
    public sealed class DependencyPropertyValue<TValue> : DependencyPropertyValueBase
    {
        [NotNull] private readonly PropertyMetadata<TValue> _metadata;

        internal DependencyPropertyValue([NotNull] DependencyProperty dependencyProperty,
            [NotNull] DependencyObject dependencyObject)
            : base(dependencyProperty, dependencyObject)
        {
            // The cast requires the property to be a DependencyProperty<TValue>, so a property of
            // another value type throws InvalidCastException here.
            _metadata = ((DependencyProperty<TValue>)dependencyProperty).GetMetadata(dependencyObject);

            _value = _metadata.DefaultValue();
            // The comparer is copied into this holder, so replacing EqualityComparer later affects
            // only this object's value, not the shared metadata.
            _equalityComparer = _metadata.EqualityComparer;
        }

        [NotNull]
        [UsedImplicitly]
        public Func<TValue, TValue, bool> EqualityComparer
        {
            get => _equalityComparer;
            set => _equalityComparer = value;
        }

        [NotNull]
        [UsedImplicitly]
        public PropertyMetadata<TValue> PropertyMetadata => _metadata;
        
        private Func<TValue, TValue, bool> _equalityComparer;

        private bool _isChanging;

        private TValue _value;
        private PropertyValueChangedCallback<TValue> _valueChangedCallback;
        private ByRefHandler<TValue> _changeCallback;
        /// <summary>
        /// Stays true until the first completed assignment, so the first set always goes through
        /// even if it equals the default.
        /// </summary>
        private bool _isUnset = true;

        public bool IsUnset => _isUnset;

        public TValue Value
        {
            get => _value;
            set
            {
                // Example with int and default 0: the first set to 0 runs because the value is
                // still unset, and a second set to 0 returns here.
                if (_equalityComparer(_value, value) && !_isUnset)
                    return;

                // Reentrancy guard: a set made from inside a callback is silently dropped rather
                // than recursing.
                if (_isChanging)
                    return;
                _isChanging = true;

                if (_valueChangedCallback != null)
                {
                    // The old value is kept before the store, so callbacks receive both values and
                    // already see the new one in _value.
                    TValue oldValue = _value;
                    _value = value;
                    _valueChangedCallback(oldValue, value);
                }
                else
                    _value = value;

                // Changing handlers run after the value-changed callbacks and receive the setter's
                // own copy of the value by reference.
                _changeCallback?.Invoke(ref value);

                _isUnset = false;
                _isChanging = false;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates",
            Justification = "It already has an alternative - Value property.")]
        public static implicit operator TValue([NotNull] DependencyPropertyValue<TValue> dependencyPropertyValue)
        {
            return dependencyPropertyValue.Value;
        }

        [UsedImplicitly]
        public bool IsDisposed { get; private set; }

        public void AddValueChangedCallback([NotNull] PropertyValueChangedCallback<TValue> callback)
        {
            _valueChangedCallback += callback;
        }

        [UsedImplicitly]
        public void RemoveValueChangedCallback([NotNull] PropertyValueChangedCallback<TValue> callback)
        {
            _valueChangedCallback -= callback;
        }

        internal void AddChangingHandler([NotNull] ByRefHandler<TValue> a)
        {
            _changeCallback += a;
        }

        internal void RemoveChangingHandler([NotNull] ByRefHandler<TValue> a)
        {
            _changeCallback -= a;
        }

        /// <summary>
        /// Same sequence as the Value setter, but with no equality check, so it always notifies
        /// unless a change is already in progress.
        /// </summary>
        internal void SetValueInternal(ref TValue value)
        {
            if (_isChanging)
                return;

            _isChanging = true;

            if (_valueChangedCallback != null)
            {
                TValue oldValue = _value;
                _value = value;
                _valueChangedCallback(oldValue, value);
            }
            else
                _value = value;

            _changeCallback?.Invoke(ref value);

            _isUnset = false;
            _isChanging = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            // The finalizer path does nothing, and IsDisposed stays false.
            if (!disposing)
                return;

            // Once the comparer is cleared, setting Value throws NullReferenceException, so the
            // holder must not be written after disposal.
            _equalityComparer = null;
            _value = default(TValue);
            _valueChangedCallback = null;

            _changeCallback = null;

            IsDisposed = true;
        }
    }
}
