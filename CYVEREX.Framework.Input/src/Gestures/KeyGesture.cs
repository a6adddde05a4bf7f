/*
 * Generic key gesture over any key type, storing one key and a gesture type that KeyGestureMonitor
 * reads. Its hash, and so its equality, combines the device type, the key and the gesture type.
 */
using System;
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Input.Gestures
{
	public abstract class KeyGesture<TKeys> : InputGesture
	{
		private KeyGestureType gestureType;

		private TKeys key;

		protected KeyGesture(TKeys key, KeyGestureType gestureType, [NotNull] Type deviceType)
			: base(deviceType)
		{
			SetKey(key);
			SetGestureType(gestureType);
		}

		public KeyGestureType GestureType
		{
			get
			{
				return gestureType;
			}
		}

		private void SetGestureType(KeyGestureType value)
		{
			gestureType = value;
		}

		public TKeys Key
		{
			get
			{
				return key;
			}
		}

		private void SetKey(TKeys value)
		{
			key = value;
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			result = unchecked(result * 397 ^ this.Key.GetHashCode());
			result = unchecked(result * 397 ^ this.GestureType.GetHashCode());
			return result;
		}
	}
}
