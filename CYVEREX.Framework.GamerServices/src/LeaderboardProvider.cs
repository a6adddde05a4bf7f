using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using CYVEREX.Framework.GamerServices;
using LeaderboardEntry = CYVEREX.Framework.GamerServices.LeaderboardEntry;
using LeaderboardReader = CYVEREX.Framework.GamerServices.LeaderboardReader;

/// <summary>
/// Ends the calls to the live leaderboard and hands the entries to the caller's callback.
/// </summary>
internal sealed partial class LeaderboardProvider
{
	/// <summary>
	/// Ends a read of the board and calls back with its entries.
	/// </summary>
	private void HandleQuery(IAsyncResult result)
	{
		var callback = (RefreshLeaderboardCallback)result.AsyncState;
		bool hasFailed = false;
		List<LeaderboardEntry> entries;
		try {
			// Set before calling back: CanPageDown and CanPageUp read it.
			_reader = Microsoft.Xna.Framework.GamerServices.LeaderboardReader.EndRead(result);
			entries = ReadEntries();
		} catch(Exception) {
			hasFailed = true;
			entries = new List<LeaderboardEntry>();
		}
		callback(new LeaderboardReader(entries), hasFailed);
	}

	/// <summary>
	/// Ends paging down and calls back with the entries of the new page.
	/// </summary>
	private void HandlePageDown(IAsyncResult result)
	{
		var callback = (RefreshLeaderboardCallback)result.AsyncState;
		bool hasFailed = false;
		List<LeaderboardEntry> entries;
		try {
			_reader.EndPageDown(result);
			entries = ReadEntries();
		} catch(Exception) {
			hasFailed = true;
			entries = new List<LeaderboardEntry>();
		}
		callback(new LeaderboardReader(entries), hasFailed);
	}

	/// <summary>
	/// Ends paging up and calls back with the entries of the new page.
	/// </summary>
	private void HandlePageUp(IAsyncResult result)
	{
		var callback = (RefreshLeaderboardCallback)result.AsyncState;
		bool hasFailed = false;
		List<LeaderboardEntry> entries;
		try {
			_reader.EndPageUp(result);
			entries = ReadEntries();
		} catch(Exception) {
			hasFailed = true;
			entries = new List<LeaderboardEntry>();
		}
		callback(new LeaderboardReader(entries), hasFailed);
	}

	/// <summary>
	/// Copies the reader's page into framework entries, marking the signed-in gamer's own.
	/// </summary>
	private List<LeaderboardEntry> ReadEntries()
	{
		var gamer = SignedInGamer.SignedInGamers[_playerIndex];
		var entries = new List<LeaderboardEntry>();
		foreach(var item in _reader.Entries) {
			entries.Add(new LeaderboardEntry {
				GamerName = item.Gamer.Gamertag,
				Score = item.Rating,
				IsCurrentGamerEntry = gamer != null && item.Gamer.Gamertag == gamer.Gamertag
			});
		}
		return entries;
	}
}
