using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Input.Gestures
{
	public abstract class AxisGesture : InputGesture
	{
		[NotNull]
		private object axisId;

		private AxisGestureType gestureType;

		public object AxisId
		{
			get
			{
				return axisId;
			}
		}

		private void SetAxisId(object value)
		{
			axisId = value;
		}

		public AxisGestureType GestureType
		{
			get
			{
				return gestureType;
			}
		}

		private void SetGestureType(AxisGestureType value)
		{
			gestureType = value;
		}

		/// <summary>
		/// Adds axis id and gesture type to the base device-type hash. Because equality compares
		/// hashes, both fields decide whether two axis gestures are equal. Unchecked lets the
		/// product wrap.
		/// </summary>
		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			result = unchecked(result * 397 ^ this.AxisId.GetHashCode());
			result = unchecked(result * 397 ^ this.GestureType.GetHashCode());
			return result;
		}
	}
}
