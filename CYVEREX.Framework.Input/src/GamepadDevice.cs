/*
 * Wraps one player's gamepad as an input device. The constructor registers a buttons keys state
 * and two Vector2 axis states named for the thumbsticks. Each state update stores the connection
 * flag from the capabilities and a fresh GamePadState snapshot, and key gestures get a
 * KeyGestureMonitor over the shared buttons state.
 */
using System;
using CYVEREX.Framework.Input.Gestures;
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace CYVEREX.Framework.Input
{
	public class GamepadDevice : InputDevice
	{
		private readonly GamepadKeysState keysState;

		private bool isConnected;

		private GamePadState currentState;

		public GamepadDevice(PlayerIndex playerIndex) : base ("GamepadDevice", playerIndex)
		{
			keysState = new GamepadKeysState(this);
			SetKeysState (keysState);
			AddAxisState<Vector2>( "LeftStickAxis", new GamepadLeftThumbStickState(this) );
			AddAxisState<Vector2>( "RightStickAxis", new GamepadRightThumbStickState(this) );
		}

		public GamePadState CurrentState
		{
			get
			{
				return currentState;
			}
		}

		private void SetCurrentState(GamePadState value)
		{
			currentState = value;
		}

		public override bool IsConnected
		{
			get
			{
				return isConnected;
			}
		}

		[NotNull]
		protected override InputGestureMonitor CreateGestureMonitor<TInputGesture>(TInputGesture gesture)
		{
			// Only a GamepadKeyGesture gets a monitor; any other gesture type throws
			// NotSupportedException.
			GamepadKeyGesture gamepadKeyGesture = gesture as GamepadKeyGesture;
			if (gamepadKeyGesture != null)
			{
				return new KeyGestureMonitor<Buttons> (gamepadKeyGesture, keysState);
			}
			throw new NotSupportedException ();
		}

		protected override void UpdateState()
		{
			GamePadCapabilities gamePadCapabilities = GamePad.GetCapabilities (this.PlayerIndex.Value);
			isConnected = gamePadCapabilities.IsConnected;
			SetCurrentState( GamePad.GetState (this.PlayerIndex.Value) );
		}
	}
}
