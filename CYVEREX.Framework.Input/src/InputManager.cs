/*
 * Routes devices and per-player bindings to four player contexts created up front, one per
 * PlayerIndex. Devices live in one shared list and are also handed to the contexts matching their
 * player index, with devices that have no index going to all four. Update runs in a fixed order:
 * every device refreshes its state, then each context recognizes gestures from that state.
 * Configuration and listener calls only forward to the context of the given player.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using CYVEREX.Framework.Input.States;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Input;

internal sealed class InputManager : IInputManager
{
	/// <summary>
	/// Filled for One through Four in the constructor, so a lookup by any of these indexes
	/// succeeds.
	/// </summary>
	private readonly Dictionary<PlayerIndex, PlayerInputContext> contexts = new Dictionary<PlayerIndex, PlayerInputContext>();

	private readonly List<InputDevice> devices = new List<InputDevice>();

	public InputManager()
	{
		contexts.Add(PlayerIndex.One, new PlayerInputContext(PlayerIndex.One));
		contexts.Add(PlayerIndex.Two, new PlayerInputContext(PlayerIndex.Two));
		contexts.Add(PlayerIndex.Three, new PlayerInputContext(PlayerIndex.Three));
		contexts.Add(PlayerIndex.Four, new PlayerInputContext(PlayerIndex.Four));
	}

	/// <summary>
	/// A device is kept once. It joins the context of its player index, or every context when it
	/// has none.
	/// </summary>
	public void AddDevice([NotNull] InputDevice inputDevice)
	{
		Validate.ArgumentNotNull(inputDevice, "inputDevice");
		if (devices.Contains(inputDevice))
		{
			return;
		}

		devices.Add(inputDevice);
		foreach (PlayerInputContext context in contexts.Values)
		{
			if (!inputDevice.PlayerIndex.HasValue || inputDevice.PlayerIndex.Value == context.PlayerIndex)
			{
				context.AddDevice(inputDevice);
			}
		}
	}

	public void RemoveDevice([NotNull] InputDevice inputDevice)
	{
		Validate.ArgumentNotNull(inputDevice, "inputDevice");
		// Removal goes to every context, not only the matching one; a context that does not hold
		// the device returns at once.
		devices.Remove(inputDevice);
		foreach (PlayerInputContext context in contexts.Values)
		{
			context.RemoveDevice(inputDevice);
		}
	}

	/// <summary>
	/// Every device reads its state once, connected or not, before any context recognizes
	/// gestures from it.
	/// </summary>
	public void Update([NotNull] GameTime gameTime)
	{
		for (int i = 0; i < devices.Count; i++)
		{
			devices[i].Update(gameTime);
		}

		foreach (PlayerInputContext context in contexts.Values)
		{
			context.Update(gameTime);
		}
	}

	public void AddInputConfiguration(PlayerIndex playerIndex, [NotNull] object configurationId, [NotNull] INotifyCollection<IInputCommandMapping> configurationCollection)
	{
		Validate.ArgumentNotNull(configurationId, null);
		Validate.ArgumentNotNull(configurationCollection, null);
		// The indexer throws KeyNotFoundException for a PlayerIndex value that has no context.
		PlayerInputContext context = contexts[playerIndex];
		context.AddInputConfiguration(configurationId, configurationCollection);
	}

	public void AddInputListener(PlayerIndex playerIndex, [NotNull] object listenerId, [NotNull] GameEntity listener)
	{
		Validate.ArgumentNotNull(listenerId, null);
		Validate.ArgumentNotNull(listener, null);
		PlayerInputContext context = contexts[playerIndex];
		// The context stages the listener, so it receives commands from that context's next update
		// on.
		context.AddInputListener(listenerId, listener);
	}

	public void RemoveInputConfiguration(PlayerIndex playerIndex, [NotNull] object configurationId)
	{
		Validate.ArgumentNotNull(configurationId, null);
		PlayerInputContext context = contexts[playerIndex];
		context.RemoveInputConfiguration(configurationId);
	}

	public void RemoveInputListener(PlayerIndex playerIndex, [NotNull] object listenerId, [NotNull] GameEntity listener)
	{
		Validate.ArgumentNotNull(listenerId, null);
		Validate.ArgumentNotNull(listener, null);
		// The context stages the removal, which takes effect at its next update.
		PlayerInputContext context = contexts[playerIndex];
		context.RemoveInputListener(listenerId, listener);
	}
}
