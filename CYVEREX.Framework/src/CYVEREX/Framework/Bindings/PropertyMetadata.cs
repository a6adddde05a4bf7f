/*
 * Per-property settings giving a default-value factory and an equality comparer. Constructors that
 * omit either one fall back to shared defaults. The default factory returns default(TValue). The
 * comparer comes from the base class lookup, and construction fails when no comparer can be found.
 */
using System;
using System.Globalization;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Bindings
{
    public sealed class PropertyMetadata<TValue>
        : PropertyMetadataBase
    {
        /// <summary>
        /// One provider is shared by all metadata of the same TValue.
        /// </summary>
        private static readonly Func<TValue> s_defaultValueProvider;

        static PropertyMetadata()
        {
            if (s_defaultValueProvider == null)
                s_defaultValueProvider = () => default(TValue);
        }

        public PropertyMetadata()
            : this(null, null)
        {
        }

        public PropertyMetadata([CanBeNull] Func<TValue> defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata([CanBeNull] Func<TValue, TValue, bool> equalityComparer)
            : this(null, equalityComparer)
        {
        }

        public PropertyMetadata([CanBeNull] Func<TValue> defaultValue,
            [CanBeNull] Func<TValue, TValue, bool> equalityComparer)
        {
            // Example: new PropertyMetadata<int>() yields a DefaultValue that returns 0.
            DefaultValue = defaultValue ?? s_defaultValueProvider;
            if (equalityComparer != null)
                EqualityComparer = equalityComparer;
            else
            {
                // Construction throws InvalidOperationException instead of leaving
                // EqualityComparer null, so holders can call it without a null check.
                var comparer = PropertyMetadataBase.TryGetDefaultValueComparer<TValue>();
                if (comparer == null)
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.InvariantCulture,
                            "BindDependencyProperty<{0}> equality comparer cannot be null.",
                            typeof(TValue).FullName));
                EqualityComparer = comparer;
            }
        }

        /// <summary>
        /// A factory rather than a value, so each value holder calls it for its own starting value.
        /// </summary>
        public Func<TValue> DefaultValue { get; }

        [NotNull]
        public Func<TValue, TValue, bool> EqualityComparer { get; }
    }
}
