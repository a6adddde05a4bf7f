using Microsoft.Xna.Framework.Input;

namespace CYVEREX.Framework.Input.Gestures
{
	/// <summary>
	/// Key gesture on a gamepad button, monitored by <see cref="GamepadDevice"/>.
	/// </summary>
	public sealed class GamepadKeyGesture : KeyGesture<Buttons>
	{
		public GamepadKeyGesture(Buttons key, KeyGestureType gestureType)
			: base(key, gestureType, typeof(GamepadDevice))
		{
		}
	}
}
