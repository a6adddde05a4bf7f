/*
 * Key gesture for a mouse button, bound to MouseDevice, that also holds a cursor position which
 * only code in the same assembly can set.
 */
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;

using Vector2=Microsoft.Xna.Framework.Vector2;

namespace CYVEREX.Framework.Input.Gestures
{
	public sealed class MouseKeyGesture : KeyGesture<MouseKey>
	{
		private Vector2 cursorPosition;

		public MouseKeyGesture(MouseKey key, KeyGestureType gestureType)
			: base(key, gestureType, typeof(MouseDevice))
		{
		}

		public Vector2 CursorPosition
		{
			get
			{
				return cursorPosition;
			}
		}

		internal void SetCursorPosition(Vector2 value)
		{
			cursorPosition = value;
		}
	}
}
