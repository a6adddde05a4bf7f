/*
 * Forwards achievement awards and queries to XNA gamer services for the player at one PlayerIndex,
 * using the Begin/End asynchronous pattern. Each request packs the gamer, the key and the caller's
 * callback into a CallbackState. The static completion handlers unpack it and turn any exception
 * from the End call into an error flag, so the callback runs either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using CYVEREX.Framework.GamerServices;

#region 成就

/// <summary>
/// 表示 <see cref="AchievementManager" /> 使用的成就提供程序（已登录玩家的成就提供程序）。
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
internal sealed partial class SignedInAchievementProvider : IAchievementDataProvider
{
	public SignedInAchievementProvider(PlayerIndex playerIndex)
	{
		_playerIndex = playerIndex;
	}
	public void AwardAchievement(string key, [NotNull] AwardAchievementCallback callback)
	{
		var gamer = SignedInGamer.SignedInGamers[_playerIndex];
		gamer.BeginAwardAchievement(key, HandleAwardAchievement, new CallbackState<AwardAchievementCallback>(gamer, key, callback));
	}
	public void GetAchievements(SynchronizeAchievementsCallback callback)
	{
		var gamer = SignedInGamer.SignedInGamers[_playerIndex];
		gamer.BeginGetAchievements(HandleGetAchievements, new CallbackState<SynchronizeAchievementsCallback>(gamer, callback));
	}

	/// <summary>
	/// 完成授予成就的异步操作，并调用授予成就的回调函数。
	/// </summary>
	private static void HandleAwardAchievement([NotNull] IAsyncResult result)
	{
		var state = result.AsyncState as CallbackState<AwardAchievementCallback>;
		bool error = false;
		try {
			state.GetGamer().EndAwardAchievement(result);
		} catch(Exception) {
			error = true;
		}
		state.GetCallback()(state.Key, error);
	}

	/// <summary>
	/// 完成获取成就的异步操作，并调用获取成就信息的回调函数。
	/// </summary>
	private static void HandleGetAchievements([NotNull] IAsyncResult result)
	{
		var state = result.AsyncState as CallbackState<SynchronizeAchievementsCallback>;
		ICollection<AchievementInfo> achievements;
		bool error = false;
		try {
			var collection = state.GetGamer().EndGetAchievements(result);
			// Copies each XNA achievement into an AchievementInfo carrying its key, earned date
			// and earned flag.
			achievements = collection.Select(achievement => new AchievementInfo {
				Key = achievement.Key,
				EarnedDateTime = achievement.EarnedDateTime,
				IsEarned = achievement.IsEarned
			}).ToList();
		} catch(Exception) {
			error = true;
			// On failure the callback still gets a non-null, empty list together with error set to
			// true.
			achievements = new List<AchievementInfo>();
		}
		state.GetCallback()(achievements, error);
	}

	#region 字段

	/// <summary>
	/// 玩家索引。
	/// </summary>
	private PlayerIndex _playerIndex;


	#endregion

	/// <summary>
	/// 异步操作的状态：玩家、成就名称和回调函数。
	/// </summary>
	private sealed partial class CallbackState<T>
	{
		private string _key;
		private T _callback;
		private SignedInGamer _gamer;

		public string Key
		{
			get
			{
				return _key;
			}
			private set
			{
				_key = value;
			}
		}

		/// <summary>
		/// The completion handlers invoke the callback through this getter; the setters are
		/// private, so only CallbackState itself can change what it holds.
		/// </summary>
		public T GetCallback()
		{
			return _callback;
		}

		private void SetCallback(T callback)
		{
			_callback = callback;
		}

		public SignedInGamer GetGamer()
		{
			return _gamer;
		}

		private void SetGamer(SignedInGamer gamer)
		{
			_gamer = gamer;
		}
	}
}
#endregion
