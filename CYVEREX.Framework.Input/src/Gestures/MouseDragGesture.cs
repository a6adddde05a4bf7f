/*
 * Describes a drag with one mouse button and also carries the live drag data that
 * MouseDragGestureMonitor writes: the start point, the last cursor position and the per-update
 * delta. Only the configuration fields enter the hash, so the moving drag data does not affect
 * equality.
 */
using TalriTia.Net.Annotations;

using CYVEREX.Framework.Input.States;
using Vector2=Microsoft.Xna.Framework.Vector2;

namespace CYVEREX.Framework.Input.Gestures
{
	public class MouseDragGesture : InputGesture
	{
		private Vector2 delta;

		/// <summary>
		/// Defaults to zero, so with MoveAny any movement away from the start point is enough.
		/// </summary>
		private int minimumOffset;

		/// <summary>
		/// With MoveAny only the length of the offset counts; the directional types also need the
		/// offset along that axis to dominate.
		/// </summary>
		private AxisGestureType gestureType = AxisGestureType.MoveAny;

		private bool isStrokeGesture;

		private MouseKey mouseKey;

		private Vector2 startingPoint;

		private Vector2 lastPosition;

		/// <summary>
		/// A drag with the left button in any direction, recognized on the first movement.
		/// </summary>
		public MouseDragGesture()
			: base(typeof(MouseDevice))
		{
		}

		public Vector2 Delta
		{
			get
			{
				return delta;
			}
		}

		private void SetDelta(Vector2 value)
		{
			delta = value;
		}

		public int MinimumOffset
		{
			get
			{
				return minimumOffset;
			}
		}

		private void SetMinimumOffset(int value)
		{
			minimumOffset = value;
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

		public bool IsStrokeGesture
		{
			get
			{
				return isStrokeGesture;
			}
			set
			{
				isStrokeGesture = value;
			}
		}

		public MouseKey MouseKey
		{
			get
			{
				return mouseKey;
			}
		}

		private void SetMouseKey(MouseKey value)
		{
			mouseKey = value;
		}

		public Vector2 StartingPoint
		{
			get
			{
				return startingPoint;
			}
			set
			{
				startingPoint = value;
			}
		}

		internal Vector2 GetLastPosition()
		{
			return lastPosition;
		}

		private void SetLastPosition(Vector2 value)
		{
			lastPosition = value;
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			result = unchecked(result * 397 ^ this.MinimumOffset);
			result = unchecked(result * 397 ^ this.MouseKey.GetHashCode());
			result = unchecked(result * 397 ^ this.GestureType.GetHashCode());
			result = unchecked(result * 397 ^ this.IsStrokeGesture.GetHashCode());
			return result;
		}

		/// <summary>
		/// Delta is the movement since the previous recorded position; the monitor passes
		/// Vector2.Zero on the first record.
		/// </summary>
		internal void RecordDrag(Vector2 position, Vector2 delta)
		{
			this.SetLastPosition(position);
			this.SetDelta(delta);
		}
	}
}
