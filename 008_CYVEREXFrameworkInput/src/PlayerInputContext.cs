using System.Collections.Generic;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input;
using Microsoft.Xna.Framework;

/// <summary>
/// Holds one player's devices, listeners and input configurations, each keyed by an id object the
/// caller supplies.
/// </summary>
internal sealed class PlayerInputContext
{
	private readonly PlayerIndex playerIndex;

	private readonly List<InputDevice> devices = new List<InputDevice>();

	private readonly Dictionary<object, List<GameEntity>> listeners = new Dictionary<object, List<GameEntity>>();

	/// <summary>
	/// Staged listener additions and removals are kept apart from the active listeners map.
	/// </summary>
	private readonly Dictionary<object, List<GameEntity>> pendingAdditions = new Dictionary<object, List<GameEntity>>();

	private readonly Dictionary<object, List<GameEntity>> pendingRemovals = new Dictionary<object, List<GameEntity>>();

	private readonly Dictionary<object, INotifyCollection<IInputCommandMapping>> configurations = new Dictionary<object, INotifyCollection<IInputCommandMapping>>();

	public PlayerInputContext(PlayerIndex playerIndex)
	{
		this.playerIndex = playerIndex;
	}
}
