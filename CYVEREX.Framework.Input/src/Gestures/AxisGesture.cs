/*
 * Base for gestures tied to an axis id and a kind of axis movement, with the device type kept by
 * InputGesture. Gesture equality comes from hash codes, so GetHashCode here folds the axis id and
 * gesture type into the base device-type hash.
 */
using System;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

namespace CYVEREX.Framework.Input.Gestures
{
	public abstract class AxisGesture : InputGesture
	{
		[NotNull]
		private object axisId;

		private AxisGestureType gestureType;

		/// <summary>
		/// A gesture on any change of the axis.
		/// </summary>
		protected AxisGesture([NotNull] object axisId, [NotNull] Type deviceType)
			: this(axisId, AxisGestureType.Change, deviceType)
		{
		}

		protected AxisGesture([NotNull] object axisId, AxisGestureType gestureType, [NotNull] Type deviceType)
			: base(deviceType)
		{
			Validate.ArgumentNotNull(axisId, "axisId");
			SetAxisId(axisId);
			SetGestureType(gestureType);
		}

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

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			// Each step multiplies by 397 and XORs in the next field; unchecked lets the product
			// wrap instead of throwing in a checked context.
			result = unchecked(result * 397 ^ this.AxisId.GetHashCode());
			result = unchecked(result * 397 ^ this.GestureType.GetHashCode());
			return result;
		}
	}
}
