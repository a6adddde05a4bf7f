/*
 * Exposes a player's chat pad as an input device whose keys feed a KeyboardKeysState. On each
 * state update it reads the connection flag from the gamepad capabilities for the same player
 * index and the key snapshot from the keyboard state for that index. It builds no gesture monitors
 * of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CYVEREX.Framework.Input.Gestures;
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Input
{
	public class ChatPadDevice : InputDevice, IDeviceState<KeyboardState>
	{
		private bool isConnected = false;

		[NotNull]
		private KeyboardKeysState keysState;

		private KeyboardState currentState;

		public ChatPadDevice(PlayerIndex playerIndex) : base("KeyboardDevice", playerIndex)
		{
			// The keys state is built around this device and handed to the base class through
			// SetKeysState.
			keysState = new KeyboardKeysState(this);
			SetKeysState(keysState);
		}

		public KeyboardState CurrentState
		{
			get
			{
				return currentState;
			}
		}

		private void SetCurrentState(KeyboardState value)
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

		/// <summary>
		/// Every gesture is rejected with NotSupportedException, whatever its type.
		/// </summary>
		protected override InputGestureMonitor CreateGestureMonitor<TInputGesture>(TInputGesture gesture)
		{
			throw new NotSupportedException();
		}

		protected override void UpdateState()
		{
			GamePadCapabilities gamePadCapabilities = GamePad.GetCapabilities(this.PlayerIndex.Value);
			isConnected = gamePadCapabilities.IsConnected;
			SetCurrentState( Microsoft.Xna.Framework.Input.Keyboard.GetState(PlayerIndex.Value) );
		}
	}
}
