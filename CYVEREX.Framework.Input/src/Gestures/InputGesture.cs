/*
 * Root of all gestures: it records which device class recognizes the gesture and lets monitors
 * raise StateChanged to subscribers. Both the operators and Equals compare cached hash codes
 * rather than fields, so two gestures are equal when their GetHashCode values match. Subclasses
 * take part by folding their own fields into GetHashCode.
 */
using System;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

namespace CYVEREX.Framework.Input.Gestures
{
	public abstract class InputGesture
	{
		private int cachedHashCode;

		private bool isHashCodeCached;

		private Type deviceType;

		public event EventHandler StateChanged;

		/// <summary>
		/// The device type names the one device class whose monitor recognizes this gesture.
		/// </summary>
		protected InputGesture([NotNull] Type deviceType)
		{
			Validate.ArgumentNotNull(deviceType, "deviceType");
			SetDeviceType(deviceType);
		}

		[NotNull]
		public Type DeviceType
		{
			get
			{
				return deviceType;
			}
		}

		private void SetDeviceType(Type value)
		{
			deviceType = value;
		}

		private int GetCachedHashCode()
		{
			// The hash is computed once per instance, on first comparison; fields changed after
			// that no longer affect equality.
			if (!isHashCodeCached)
			{
				cachedHashCode = this.GetHashCode();
				isHashCodeCached = true;
			}
			return cachedHashCode;
		}

		public static bool operator ==([CanBeNull] InputGesture left, [CanBeNull] InputGesture right)
		{
			bool leftIsNull = ReferenceEquals(null, left);
			bool rightIsNull = ReferenceEquals(null, right);
			if (leftIsNull && rightIsNull)
			{
				return true;
			}
			if (leftIsNull || rightIsNull)
			{
				return false;
			}
			return left.GetCachedHashCode() == right.GetCachedHashCode();
		}

		public static bool operator !=([CanBeNull] InputGesture left, [CanBeNull] InputGesture right)
		{
			return !(left == right);
		}

		public bool Equals([CanBeNull] InputGesture other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			return this.GetCachedHashCode() == other.GetCachedHashCode();
		}

		/// <summary>
		/// Sealed so subclasses cannot bypass the hash-code comparison; any object that is not a
		/// gesture compares unequal.
		/// </summary>
		public sealed override bool Equals([CanBeNull] object obj)
		{
			return this.Equals(obj as InputGesture);
		}

		public override int GetHashCode()
		{
			return this.DeviceType.GetHashCode();
		}

		internal void RaiseStateChanged()
		{
			if (this.StateChanged != null)
			{
				this.StateChanged(this, EventArgs.Empty);
			}
		}
	}
}
