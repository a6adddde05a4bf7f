/*
 * Turns a key gesture into per-update results by polling a shared keys state. KeyPress fires on
 * every update while the key is down. KeyDown and KeyUp fire once per transition, using latch
 * flags that re-arm when the key moves the other way.
 */
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Input.Gestures
{
	public class KeyGestureMonitor<TKeys> : InputGestureMonitor
	{
		private readonly KeyGesture<TKeys> gesture;

		private readonly KeysState<TKeys> keysState;

		private bool keyDownHandled = false;

		/// <summary>
		/// Starts true so a key that is already up at start does not fire KeyUp until it has been
		/// seen down.
		/// </summary>
		private bool keyUpHandled = true;

		public KeyGestureMonitor([NotNull] KeyGesture<TKeys> gesture, [NotNull] KeysState<TKeys> keysState) : base (gesture)
		{
			Validate.ArgumentNotNull (gesture, "gesture");
			Validate.ArgumentNotNull (keysState, "keysState");
			this.keysState = keysState;
			this.gesture = gesture;
		}

		[NotNull]
		protected KeysState<TKeys> KeysState
		{
			get
			{
				return keysState;
			}
		}

		public override void Update([NotNull] GameTime gameTime)
		{
			bool isExecuted = false;
			switch (gesture.GestureType)
			{
			default:
				{
					break;
				}
			case KeyGestureType.KeyUp:
				{
					// Example: the key is down on update 1, which clears the latch; on update 2 it
					// is up, so the gesture fires once and the latch blocks update 3.
					if (keysState.IsKeyUp(gesture.Key) && !keyUpHandled)
					{
						keyUpHandled = true;
						isExecuted = true;
					}
					if (keysState.IsKeyDown(gesture.Key))
					{
						keyUpHandled = false;
					}
					break;
				}
			case KeyGestureType.KeyPress:
				{
					if (keysState.IsKeyDown(gesture.Key))
					{
						isExecuted = true;
					}
					break;
				}
			case KeyGestureType.KeyDown:
				{
					if (keysState.IsKeyDown(gesture.Key) && !keyDownHandled)
					{
						keyDownHandled = true;
						isExecuted = true;
					}
					if (keysState.IsKeyUp(gesture.Key))
					{
						keyDownHandled = false;
					}
					break;
				}
			}
			IsExecuted = isExecuted;
		}

		protected override void OnClearState()
		{
			keyDownHandled = false;
			keyUpHandled = true;
		}
	}
}
