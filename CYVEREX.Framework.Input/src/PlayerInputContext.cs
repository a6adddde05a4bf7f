using System.Collections.Generic;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Input;
using Microsoft.Xna.Framework;
using TalriTia.Net.Annotations;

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

	/// <summary>
	/// Copy of the configuration ids for one update, so handlers may add or remove configurations.
	/// </summary>
	private readonly List<object> configurationIds = new List<object>();

	private static readonly GameEntity[] NoListeners = new GameEntity[0];

	public PlayerInputContext(PlayerIndex playerIndex)
	{
		this.playerIndex = playerIndex;
	}

	public PlayerIndex PlayerIndex
	{
		get
		{
			return playerIndex;
		}
	}

	public void AddDevice([NotNull] InputDevice device)
	{
		if (!devices.Contains(device))
		{
			devices.Add(device);
		}
	}

	/// <summary>
	/// Monitors made from a device of the removed type are dropped. The next update makes them
	/// again from another device of that type, if there is one.
	/// </summary>
	public void RemoveDevice([NotNull] InputDevice device)
	{
		if (!devices.Remove(device))
		{
			return;
		}

		foreach (INotifyCollection<IInputCommandMapping> mappings in configurations.Values)
		{
			for (int i = 0; i < mappings.Count; i++)
			{
				if (mappings[i].Gesture.DeviceType == device.GetType())
				{
					mappings[i].RemoveGestureMonitor();
				}
			}
		}
	}

	/// <summary>
	/// A configuration already stored under the id is replaced.
	/// </summary>
	public void AddInputConfiguration([NotNull] object configurationId, [NotNull] INotifyCollection<IInputCommandMapping> configuration)
	{
		RemoveInputConfiguration(configurationId);
		configurations.Add(configurationId, configuration);
		configuration.CollectionChanged += OnConfigurationChanged;
	}

	public void RemoveInputConfiguration([NotNull] object configurationId)
	{
		INotifyCollection<IInputCommandMapping> configuration;
		if (!configurations.TryGetValue(configurationId, out configuration))
		{
			return;
		}

		configuration.CollectionChanged -= OnConfigurationChanged;
		for (int i = 0; i < configuration.Count; i++)
		{
			configuration[i].RemoveGestureMonitor();
		}

		configurations.Remove(configurationId);
	}

	/// <summary>
	/// Staged until the next update. It cancels a staged removal of the same pair.
	/// </summary>
	public void AddInputListener([NotNull] object listenerId, [NotNull] GameEntity listener)
	{
		Unstage(pendingRemovals, listenerId, listener);
		Stage(pendingAdditions, listenerId, listener);
	}

	/// <summary>
	/// Staged until the next update. It cancels a staged addition of the same pair; removing a
	/// pair that is not registered does nothing.
	/// </summary>
	public void RemoveInputListener([NotNull] object listenerId, [NotNull] GameEntity listener)
	{
		Unstage(pendingAdditions, listenerId, listener);
		Stage(pendingRemovals, listenerId, listener);
	}

	/// <summary>
	/// Applies the staged listener changes, then updates every mapping of every configuration and
	/// runs the commands that fire on the listeners of the same id. Mappings whose gesture has no
	/// device of its type here are skipped.
	/// </summary>
	public void Update([NotNull] GameTime gameTime)
	{
		ApplyPendingListeners();

		configurationIds.Clear();
		configurationIds.AddRange(configurations.Keys);
		for (int i = 0; i < configurationIds.Count; i++)
		{
			object configurationId = configurationIds[i];
			INotifyCollection<IInputCommandMapping> mappings;
			if (!configurations.TryGetValue(configurationId, out mappings))
			{
				continue;
			}

			List<GameEntity> entities;
			IList<GameEntity> gameEntities = listeners.TryGetValue(configurationId, out entities) ? entities : (IList<GameEntity>)NoListeners;

			// Read by index with Count read again, since handlers may change the collection.
			for (int j = 0; j < mappings.Count; j++)
			{
				INotifyCollection<IInputCommandMapping> current;
				if (!configurations.TryGetValue(configurationId, out current) || current != mappings)
				{
					// Removed by a handler: its monitors are gone and are not made again.
					break;
				}

				IInputCommandMapping mapping = mappings[j];
				if (!mapping.HasGestureMonitor)
				{
					InputDevice device = FindDevice(mapping.Gesture.DeviceType);
					if (device == null)
					{
						continue;
					}

					mapping.CreateGestureMonitor(device);
				}

				mapping.Update(gameTime, gameEntities);
			}
		}

		configurationIds.Clear();
	}

	[CanBeNull]
	private InputDevice FindDevice([NotNull] System.Type deviceType)
	{
		for (int i = 0; i < devices.Count; i++)
		{
			if (devices[i].GetType() == deviceType)
			{
				return devices[i];
			}
		}

		return null;
	}

	private void ApplyPendingListeners()
	{
		foreach (var pending in pendingRemovals)
		{
			List<GameEntity> entities;
			if (!listeners.TryGetValue(pending.Key, out entities))
			{
				continue;
			}

			for (int i = 0; i < pending.Value.Count; i++)
			{
				entities.Remove(pending.Value[i]);
			}

			if (entities.Count == 0)
			{
				listeners.Remove(pending.Key);
			}
		}

		foreach (var pending in pendingAdditions)
		{
			List<GameEntity> entities;
			if (!listeners.TryGetValue(pending.Key, out entities))
			{
				entities = new List<GameEntity>();
				listeners.Add(pending.Key, entities);
			}

			for (int i = 0; i < pending.Value.Count; i++)
			{
				if (!entities.Contains(pending.Value[i]))
				{
					entities.Add(pending.Value[i]);
				}
			}
		}

		pendingRemovals.Clear();
		pendingAdditions.Clear();
	}

	/// <summary>
	/// A mapping removed from a configuration loses its monitor. The event args are recycled after
	/// the handlers, so only the items are read here.
	/// </summary>
	private void OnConfigurationChanged(object sender, NotifyCollectionChangedEventArgs<IInputCommandMapping> e)
	{
		if (e.Action != NotifyCollectionChangedAction.Remove && e.Action != NotifyCollectionChangedAction.Replace)
		{
			return;
		}

		for (int i = 0; i < e.OldItems.Count; i++)
		{
			e.OldItems[i].RemoveGestureMonitor();
		}
	}

	private static void Stage([NotNull] Dictionary<object, List<GameEntity>> pending, [NotNull] object listenerId, [NotNull] GameEntity listener)
	{
		List<GameEntity> entities;
		if (!pending.TryGetValue(listenerId, out entities))
		{
			entities = new List<GameEntity>();
			pending.Add(listenerId, entities);
		}

		if (!entities.Contains(listener))
		{
			entities.Add(listener);
		}
	}

	private static void Unstage([NotNull] Dictionary<object, List<GameEntity>> pending, [NotNull] object listenerId, [NotNull] GameEntity listener)
	{
		List<GameEntity> entities;
		if (pending.TryGetValue(listenerId, out entities))
		{
			entities.Remove(listener);
		}
	}
}
