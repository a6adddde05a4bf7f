using System;
using System.Globalization;
using CYVEREX.Framework.GamerServices;
using CYVEREX.Framework.GamerServices.Resources;
using LeaderboardEntry = CYVEREX.Framework.GamerServices.LeaderboardEntry;

/// <summary>
/// The simulated leaderboard: a list of entries made up locally, ranked by score.
/// </summary>
internal sealed partial class PagedLeaderboardProvider
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PagedLeaderboardProvider" /> class that answers at once.
	/// </summary>
	/// <param name="numberOfEntries">
	/// The number of entries on the board.
	/// </param>
	/// <param name="playerEntryIndex">
	/// The index of the current gamer's entry, or null when the gamer has none.
	/// </param>
	public PagedLeaderboardProvider(int numberOfEntries, int? playerEntryIndex)
	{
		_maxEntries = numberOfEntries;
		_rank = playerEntryIndex;
		Initialize();
	}

	/// <summary>
	/// Runs the request that waits, if any, once.
	/// </summary>
	public void ExecutePendingAction()
	{
		var action = _action;
		_action = null;
		if(action != null) {
			action();
		}
	}

	/// <summary>
	/// Sets the number of entries and makes the board again.
	/// </summary>
	public void SetNumberOfEntries(int numberOfEntries)
	{
		_maxEntries = numberOfEntries;
		Initialize();
	}

	/// <summary>
	/// Sets the index of the current gamer's entry and makes the board again.
	/// </summary>
	public void SetPlayerIndex(int? playerEntryIndex)
	{
		_rank = playerEntryIndex;
		Initialize();
	}

	/// <summary>
	/// Makes the board: <see cref="_maxEntries" /> entries with falling scores, the one at
	/// <see cref="_rank" /> being the current gamer's.
	/// </summary>
	private void Initialize()
	{
		_entries.Clear();
		for(int i = 0; i < _maxEntries; i++) {
			var entry = new LeaderboardEntry {
				GamerName = GamerServicesResources.GamerName + " " + (i + 1).ToString(CultureInfo.InvariantCulture),
				Score = (_maxEntries - i) * 10L,
				IsCurrentGamerEntry = i == _rank
			};
			_entries.Add(entry);
		}
	}
}
