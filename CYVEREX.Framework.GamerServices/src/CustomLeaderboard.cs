/*
 * Supplies three interchangeable ILeaderboardDataProvider implementations.
 * PagedLeaderboardProvider keeps a sorted in-memory list of entries and serves pages from it.
 * LeaderboardProvider forwards reads and writes to the XNA gamer-services leaderboard for one
 * signed-in player. NullLeaderboardProvider refuses every request. All of them hand results back
 * through RefreshLeaderboardCallback rather than return values. In the paged provider,
 * GetCurrentUserStatsPage or GetTopRecordsPage sets the _pageSize and _offset that PageUp,
 * PageDown and the CanPage properties build on, and UpdateLeaderboard sets the _rank that
 * GetCurrentUserStatsPage centres its page on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using CYVEREX.Framework.GamerServices;
using CYVEREX.Framework.GamerServices.Resources;
using LeaderboardEntry = CYVEREX.Framework.GamerServices.LeaderboardEntry;
using LeaderboardReader = CYVEREX.Framework.GamerServices.LeaderboardReader;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

#region 排行榜

#region 类型

/// <summary>
/// 排行榜提供器。
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
internal sealed partial class PagedLeaderboardProvider : ILeaderboardDataProvider
{
	/// <summary>
	/// Both flags are stored before Initialize is called, so they are already set while it runs.
	/// </summary>
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "As designed.")]
	public PagedLeaderboardProvider(bool useOnlyCachedLeaderboards, bool usesDelayedBehavior)
	{
		_useOnlyCachedLeaderboards = useOnlyCachedLeaderboards;
		_usesDelayedBehavior = usesDelayedBehavior;
		Initialize();
	}
	public bool CanPageDown
	{
		get
		{
			// True while entries remain past the current page; with 25 entries, offset 15 and page
			// size 10 it computes 25 − 25 = 0, so false.
			return _entries.Count - (_offset + _pageSize) > 0;
		}
	}
	public bool CanPageUp
	{
		get
		{
			// True when a full page fits above the offset; offset 15 with page size 10 gives 5, so
			// true, while offset 3 gives −7, so false.
			return _offset - _pageSize >= 0;
		}
	}
	public void GetCurrentUserStatsPage(int pageSize, RefreshLeaderboardCallback callback)
	{
		// _pageSize keeps the requested size even when pageSize is clamped below, so later
		// PageDown and PageUp steps move by the requested size.
		_pageSize = pageSize;
		int halfPageSize = pageSize / 2;
		int start = 0;
		if(_rank != null) {
			// Centres the page on the gamer's rank; page size 10 and rank 22 give start 17.
			start = _rank.Value - halfPageSize;
		}
		if(start < 0) {
			start = 0;
		}
		if(pageSize > _entries.Count) {
			pageSize = _entries.Count;
		}
		// Pulls the window back so it ends at the last entry; with 25 entries, start 17 becomes
		// 15, giving entries 15–24, and with no entries both start and page size are 0, giving an
		// empty page.
		if(pageSize + start > _entries.Count) {
			start = _entries.Count - pageSize;
		}
		_offset = start;
		// The lambda captures the local start and pageSize, so the page is fixed now even if it
		// runs later; each call replaces _action, so only the latest request stays pending.
		_action = () => {
			var rankings = new LeaderboardReader(_entries.ToList().GetRange(start, pageSize));
			callback(rankings);
		};

		// In delayed mode the callback waits until ExecutePendingAction is called.
		if(!_usesDelayedBehavior) {
			ExecutePendingAction();
		}
	}
	public void GetTopRecordsPage(int maxCount, RefreshLeaderboardCallback callback)
	{
		_pageSize = maxCount;
		// Clamping keeps GetRange inside the list; asking for 10 of 4 entries returns all 4.
		if(maxCount > _entries.Count) {
			maxCount = _entries.Count;
		}
		_offset = 0;
		_action = () => {
			var rankings = new LeaderboardReader(_entries.ToList().GetRange(0, maxCount));
			callback(rankings);
		};

		if(!_usesDelayedBehavior) {
			ExecutePendingAction();
		}
	}
	public void PageDown(RefreshLeaderboardCallback callback)
	{
		// Moves one page on; count shrinks to what is left, so with 25 entries, offset 20 and page
		// size 10 the page holds 5 entries.
		_offset += _pageSize;
		int count = _pageSize;

		if(_entries.Count - _offset < _pageSize) {
			count = _entries.Count - _offset;
		}

		// Unlike count, _offset is read when the action runs, not when it is created, so another
		// paging call made before a delayed action runs changes which page it returns.
		_action = () => {
			var reader = new LeaderboardReader(_entries.ToList().GetRange(_offset, count));
			callback(reader);
		};

		if(!_usesDelayedBehavior) {
			ExecutePendingAction();
		}
	}
	public void PageUp(RefreshLeaderboardCallback callback)
	{
		// Stepping up from offset 3 with page size 10 gives −7, so count becomes 3 and the page
		// holds entries 0–2 instead of overlapping the current page.
		_offset -= _pageSize;
		int count = _pageSize;

		if(_offset < 0) {
			count += _offset;
			_offset = 0;
		}

		_action = () => {
			var reader = new LeaderboardReader(_entries.ToList().GetRange(_offset, count));
			callback(reader);
		};

		if(!_usesDelayedBehavior) {
			ExecutePendingAction();
		}
	}
	/// <summary>
	/// Ranks the current gamer's score on the board, where it replaces a lower score of the gamer.
	/// </summary>
	public void UpdateLeaderboard(long score, LeaderboardOutcome outcome)
	{
		// The entry starts with the resource gamer name, but when the gamer already has an entry,
		// that entry's name is kept instead.
		var entry = new LeaderboardEntry { GamerName = GamerServicesResources.GamerName, Score = score, IsCurrentGamerEntry = true };
		var previous = _entries.Find(e => e.IsCurrentGamerEntry);
		if(previous != null) {
			// A score that does not beat the gamer's earlier one changes nothing, not even _rank.
			if(previous.Score >= score) {
				return;
			}
			entry.GamerName = previous.GamerName;
			_entries.Remove(previous);
		}
		// Rank is the index of the first lower score, so ties go below existing entries: with
		// scores 90, 80, 80, 70 a new 80 lands at index 3, and with no lower score it is appended
		// at the end.
		int index = _entries.FindIndex(e => e.Score < score);
		_rank = index < 0 ? _entries.Count : index;
		_entries.Insert(_rank.Value, entry);
	}

	#region 字段

	/// <summary>
	/// 执行是否返回延迟行为。
	/// </summary>
	private readonly bool _usesDelayedBehavior;

	/// <summary>
	/// 是否为仅限缓存的排行榜。
	/// </summary>
	private readonly bool _useOnlyCachedLeaderboards;

	/// <summary>
	/// 偏移量。
	/// </summary>
	private int _offset;

	/// <summary>
	/// 当前玩家的排名。
	/// </summary>
	private int? _rank;

	/// <summary>
	/// 页面大小。
	/// </summary>
	private int _pageSize;

	/// <summary>
	/// 最大条目数。
	/// </summary>
	private int _maxEntries = 100;

	/// <summary>
	/// 延期操作。
	/// </summary>
	private Action _action;

	/// <summary>
	/// 排行榜条目。
	/// </summary>
	private readonly List<LeaderboardEntry> _entries = new List<LeaderboardEntry>();

	#endregion
}

/// <summary>
/// 提供 <see cref="LeaderboardManager" /> 可用的内置竞技 API 包装程序。
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
internal sealed partial class LeaderboardProvider : ILeaderboardDataProvider
{
	#region 属性

	/// <summary>
	/// 获取一个值，该值确定是否可为一个或多个活动排行榜调用 <see cref="M:CYVEREX.Framework.GamerServices.ILeaderboardDataProvider.PageDown(CYVEREX.Framework.GamerServices.RefreshLeaderboardCallback)" /> 方法。
	/// </summary>
	/// <value>
	/// 如果下一个页面是可检索的，则为 <c>true</c>，否则为 <c>false</c>。
	/// </value>
	public bool CanPageDown
	{
		get
		{
			// Delegates to the XNA reader held in _reader, which tracks its own paging position.
			return _reader.CanPageDown;
		}
	}

	/// <summary>
	/// 获取一个值，该值确定是否可为一个或多个活动排行榜调用 <see cref="M:CYVEREX.Framework.GamerServices.ILeaderboardDataProvider.PageUp(CYVEREX.Framework.GamerServices.RefreshLeaderboardCallback)" /> 方法。
	/// </summary>
	/// <value>
	/// 如果上一个页面是可检索的，则为 <c>true</c>，否则为 <c>false</c>。
	/// </value>
	public bool CanPageUp
	{
		get
		{
			return _reader.CanPageUp;
		}
	}

	#endregion

	#region 构造函数

	/// <summary>
	/// 初始化 <see cref="LeaderboardProvider" /> 类的新实例。
	/// </summary>
	/// <param name="playerIndex">
	/// 玩家索引。
	/// </param>
	/// <param name="leaderboardKey">
	/// 排行榜唯一标识符的键，请使用在线服务数据生成工具。
	/// </param>
	/// <param name="gameMode">
	/// 排行榜的游戏模式。
	/// </param>
	public LeaderboardProvider(PlayerIndex playerIndex, int gameMode, LeaderboardKey leaderboardKey)
	{
		_playerIndex = playerIndex;
		_leaderboardIdentity = LeaderboardIdentity.Create(leaderboardKey, gameMode);
	}


	#endregion

	#region 方法


	/// <summary>
	/// 获取第一个已登录玩家的竞技统计至评分。
	/// </summary>
	/// <param name="pageSize">
	/// 表示可在一个页面中放置的最大排行榜条目数。
	/// </param>
	/// <param name="callback">
	/// 获取当前用户竞技统计的回调函数。
	/// </param>
	public void GetCurrentUserStatsPage(int pageSize, RefreshLeaderboardCallback callback)
	{
		// Reads the page that holds this player's own entry; the callback travels as async state
		// to HandleQuery when the read completes.
		var gamer = SignedInGamer.SignedInGamers[_playerIndex];
		Microsoft.Xna.Framework.GamerServices.LeaderboardReader.BeginRead(_leaderboardIdentity, gamer, pageSize, HandleQuery, callback);
	}

	/// <summary>
	/// 获取在排行榜中具有最高值的条目。
	/// </summary>
	/// <param name="pageSize">
	/// 一次期望返回的最大条目数。
	/// </param>
	/// <param name="callback">
	/// 获取前 n 条记录的回调函数。
	/// </param>
	/// <remarks>
	/// 此查询可能返回少于最大值的条目数。
	/// </remarks>
	public void GetTopRecordsPage(int pageSize, RefreshLeaderboardCallback callback)
	{
		// Starts at rank 0, so the page holds the top entries.
		Microsoft.Xna.Framework.GamerServices.LeaderboardReader.BeginRead(_leaderboardIdentity, 0, pageSize, HandleQuery, callback);
	}

	/// <summary>
	/// 从竞技 <see cref="M:CYVEREX.Framework.GamerServices.ILeaderboardDataProvider.GetCurrentUserStatsPage(System.Int32,CYVEREX.Framework.GamerServices.RefreshLeaderboardCallback)" /> 检索下一个条目页面。
	/// </summary>
	public void PageDown([NotNull] RefreshLeaderboardCallback callback)
	{
		// Continues from the reader's current position; HandlePageDown completes the read and
		// receives the callback as state.
		_reader.BeginPageDown(HandlePageDown, callback);
	}

	/// <summary>
	/// 从竞技<see cref="M:CYVEREX.Framework.GamerServices.ILeaderboardDataProvider.GetCurrentUserStatsPage(System.Int32,CYVEREX.Framework.GamerServices.RefreshLeaderboardCallback)" />检索前一个条目页。
	/// </summary>
	public void PageUp([NotNull] RefreshLeaderboardCallback callback)
	{
		_reader.BeginPageUp(HandlePageUp, callback);
	}

	/// <summary>
	/// 值排行榜。
	/// </summary>
	/// <param name="score">
	/// 此玩家取得的分数。
	/// </param>
	/// <param name="outcome">
	/// 游戏结果。
	/// </param>
	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "As designed.")]
	public void UpdateLeaderboard(long score, LeaderboardOutcome outcome)
	{
		// Writes go through the gamer's LeaderboardWriter entry for this leaderboard identity:
		// Rating holds the score, and three named columns hold the score, the outcome and the
		// local time of the update.
		var gamer = SignedInGamer.SignedInGamers[_playerIndex];
		var writer = gamer.LeaderboardWriter;
		var entry = writer.GetLeaderboard(_leaderboardIdentity);
		entry.Rating = score;
		entry.Columns.SetValue(ResourceStrings.LoadString(2138778203), score);
		entry.Columns.SetValue(ResourceStrings.LoadString(2138778199), outcome);
		entry.Columns.SetValue(ResourceStrings.LoadString(2138778177), DateTime.Now);
	}

	#region 字段

	/// <summary>
	/// 玩家索引。
	/// </summary>
	private PlayerIndex _playerIndex;

	/// <summary>
	/// 排行榜标识。
	/// </summary>
	private readonly LeaderboardIdentity _leaderboardIdentity;

	/// <summary>
	/// 排行榜读取器。
	/// </summary>
	private Microsoft.Xna.Framework.GamerServices.LeaderboardReader _reader;

	#endregion

	#endregion
}

/// <summary>
/// 表示在排行榜服务不可用时使用的排行榜提供器。
/// </summary>
internal sealed class NullLeaderboardProvider : ILeaderboardDataProvider
{
	public bool CanPageDown
	{
		get
		{
			// Both paging flags are false, so callers that check them never page; every other
			// member throws GameUpdateRequiredException with the same resource message.
			return false;
		}
	}

	public bool CanPageUp
	{
		get
		{
			return false;
		}
	}

	public void GetCurrentUserStatsPage(int pageSize, RefreshLeaderboardCallback callback)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}

	public void GetTopRecordsPage(int pageSize, RefreshLeaderboardCallback callback)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}

	public void PageDown(RefreshLeaderboardCallback callback)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}

	public void PageUp(RefreshLeaderboardCallback callback)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}

	public void UpdateLeaderboard(long score, LeaderboardOutcome outcome)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}
}

#endregion

#endregion
