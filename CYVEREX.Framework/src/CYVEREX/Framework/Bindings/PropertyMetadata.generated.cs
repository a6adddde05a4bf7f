/*
 * Keeps a lazily built static table that maps a value type to an equality delegate, and defines a
 * wrapper that keeps one named property of an INotifyPropertyChanged object in step with a
 * dependency property value. The table is created on first use by any of the three public comparer
 * methods. The wrapper copies changes both ways: the target's PropertyChanged updates Value
 * through the getter, and changes to Value reach the target through the setter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using TalriTia.Net.Extensions;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Collections;
using Color = Microsoft.Xna.Framework.Color;
using Plane = Microsoft.Xna.Framework.Plane;
using Point = Microsoft.Xna.Framework.Point;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;


namespace CYVEREX.Framework.Bindings
{
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public abstract class PropertyMetadataBase
	{
		#region DefaultValueComparer

		/// <summary>
		/// Stays null until one of the public methods first touches it; after that it holds one
		/// delegate per registered type.
		/// </summary>
		private static Dictionary<Type, Delegate> defaultValueComparers;

		[NotNull]
		public static Func<TValue, TValue, Boolean> GetDefaultValueComparer<TValue>()
		{
			if (defaultValueComparers == null)
			{
				RegisterAllDefaultValueComparers();
			}

			// Throws KeyNotFoundException when TValue was never registered; the cast always
			// matches because entries are keyed by their own type argument.
			return (Func<TValue, TValue, Boolean>) defaultValueComparers[typeof(TValue)];
		}

		public static void RegisterDefaultValueComparer<TValue>([NotNull] Func<TValue, TValue, Boolean> valueComparer)
		{
			if (defaultValueComparers == null)
			{
				RegisterAllDefaultValueComparers();
			}

			// Dictionary.Add throws on a duplicate key, so each type, built-in ones included, can
			// be registered only once.
			defaultValueComparers.Add(typeof(TValue), valueComparer);
		}

		[CanBeNull]
		public static Func<TValue, TValue, Boolean> TryGetDefaultValueComparer<TValue>()
		{
			if (defaultValueComparers == null)
			{
				RegisterAllDefaultValueComparers();
			}

			// Unregistered types fall back to the Object comparer. Delegate contravariance lets
			// that cast succeed for reference types, e.g. a custom class gets reference
			// comparison. For an unregistered value type such as Guid, the as-cast yields null.
			return defaultValueComparers.TryGetValue(typeof(TValue), out var comparer)
				       ? (Func<TValue, TValue, Boolean>)comparer
				       : defaultValueComparers[typeof(Object)] as Func<TValue, TValue, Boolean>;
		}


		private static void RegisterAllDefaultValueComparers()
		{
			// Assigned before the calls below so that RegisterDefaultValueComparer sees a non-null
			// table and does not re-enter this method.
			defaultValueComparers = new Dictionary<Type, Delegate>();

			// With both operands typed Object, == compares references; String below uses value
			// equality instead.
			RegisterDefaultValueComparer<Object>((a, b) => a == b);
			RegisterDefaultValueComparer<Boolean>((a, b) => a == b);
			RegisterDefaultValueComparer<Int16>((a, b) => a == b);
			RegisterDefaultValueComparer<Int32>((a, b) => a == b);
			RegisterDefaultValueComparer<Int64>((a, b) => a == b);
			RegisterDefaultValueComparer<UInt16>((a, b) => a == b);
			RegisterDefaultValueComparer<UInt32>((a, b) => a == b);
			RegisterDefaultValueComparer<UInt64>((a, b) => a == b);
			RegisterDefaultValueComparer<Byte>((a, b) => a == b);
			RegisterDefaultValueComparer<Single>((a, b) => a == b);
			RegisterDefaultValueComparer<Double>((a, b) => a == b);
			RegisterDefaultValueComparer<Decimal>((a, b) => a == b);
			RegisterDefaultValueComparer<DateTime>((a, b) => a == b);
			RegisterDefaultValueComparer<TimeSpan>((a, b) => a == b);
			RegisterDefaultValueComparer<Char>((a, b) => a == b);
			RegisterDefaultValueComparer<String>((a, b) => a == b);
			RegisterDefaultValueComparer<Vector2>((a, b) => a == b);
			RegisterDefaultValueComparer<Vector3>((a, b) => a == b);
			RegisterDefaultValueComparer<Vector4>((a, b) => a == b);
			RegisterDefaultValueComparer<Matrix>((a, b) => a == b);
			RegisterDefaultValueComparer<Quaternion>((a, b) => a == b);
			RegisterDefaultValueComparer<Rectangle>((a, b) => a == b);
			RegisterDefaultValueComparer<Point>((a, b) => a == b);
			RegisterDefaultValueComparer<Ray>((a, b) => a == b);
			RegisterDefaultValueComparer<Plane>((a, b) => a == b);
			RegisterDefaultValueComparer<Color>((a, b) => a == b);
			RegisterDefaultValueComparer<BoundingBox>((a, b) => a == b);
			RegisterDefaultValueComparer<BoundingSphere>((a, b) => a == b);
			// Compared by identity, so two builders with equal text still count as different.
			RegisterDefaultValueComparer<ObservableStringBuilder>((a, b) => ReferenceEquals(a, b));
		}

		#endregion
	}

	public class ReactiveObject<TObject, T> : DependencyObject
		where TObject : System.ComponentModel.INotifyPropertyChanged
	{
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "We need strict typing.")]
		public static readonly DependencyProperty<T> ValueProperty = DependencyProperty.Register<T>(nameof(Value), typeof(ReactiveObject<TObject, T>));

		private readonly DependencyPropertyValue<T> valueProperty;

		private readonly String propertyName;
		private readonly Func<TObject, T> getValue;
		private readonly Action<TObject, T> setValue;
		private readonly TObject target;

		public ReactiveObject([NotNull] TObject target, [NotNull] String propertyName, [CanBeNull] Func<TObject, T> getValue, [CanBeNull] Action<TObject, T> setValue)
		{
			Validate.ArgumentNotNull(propertyName, nameof(propertyName));

			// Fetched first because setting Value in the constructor goes through this slot.
			valueProperty = GetDependencyPropertyValue(ValueProperty);

			this.target = target;
			this.getValue = getValue;
			this.setValue = setValue;
			this.propertyName = propertyName;

			if (this.getValue != null)
			{
				target.PropertyChanged += OnPropertyChanged;
				Value = this.getValue(target);
			}

			if (this.setValue != null)
			{
				// Added only after the getter's initial assignment, so that assignment does not
				// call the setter through this callback; the next line then pushes the current
				// Value to the target explicitly.
				valueProperty.AddValueChangedCallback(OnPropertyChanged);
				this.setValue(target, Value);
			}
		}

		public TObject Target => target;

		public T Value { [UsedImplicitly] get => valueProperty.Value; set => valueProperty.Value = value; }

		private void OnPropertyChanged(T oldValue, T newValue)
		{
			// Uses the static Object.Equals, so value types are boxed and nulls compare without
			// throwing.
			if (Equals(oldValue, newValue)) return;

			if (setValue == null) return;
			setValue(target, newValue);
		}

		private void OnPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			// Only events for the wrapped property name matter; notifications about other
			// properties are ignored.
			if (args.PropertyName != propertyName) return;

			if (getValue == null) return;
			var value = getValue(target);

			// Skipping equal values ends a round trip. For example, Value set to 5 calls the
			// setter, the target may raise PropertyChanged, and the getter then returns 5, which
			// matches and stops there.
			if (Equals(value, Value)) return;

			Value = value;
		}
	}
}
