/*
 * Keeps an in-memory list of achievements, one per key given to the constructor, and marks one
 * earned when it is awarded. Results go back through callbacks whose error flag is always false.
 * With delayed behaviour on, those callbacks wait in _pendingActions in call order instead of
 * running at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.GamerServices;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

/// <summary>
/// 表示使用本地成就列表的成就提供程序，可将回调函数排队延后执行。
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
internal sealed partial class QueuedAchievementProvider : IAchievementDataProvider
{
	#region 字段

	/// <summary>
	/// 成就授予后调用的函数。
	/// </summary>
	private readonly Action<string> _achievementAwarded;

	/// <summary>
	/// 是否将回调函数排队延后执行。
	/// </summary>
	private readonly bool _usesDelayedBehavior;

	private Action<string> _achievementAwarding;

	private Action _achievementsRequested;

	/// <summary>
	/// 成就列表。
	/// </summary>
	private readonly List<AchievementInfo> _achievements = new List<AchievementInfo>();

	/// <summary>
	/// 延期操作队列。
	/// </summary>
	private readonly Queue<Action> _pendingActions = new Queue<Action>();

	#endregion

	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "As designed.")]
	public QueuedAchievementProvider([NotNull] IEnumerable<string> keys, [NotNull] Action<string> achievementAwarded, bool usesDelayedBehavior)
	{
		_achievementAwarded = achievementAwarded;
		_usesDelayedBehavior = usesDelayedBehavior;
		// Duplicate keys produce duplicate entries, and only the first of them is ever marked
		// earned, since lookup uses First.
		foreach(var key in keys) {
			_achievements.Add(new AchievementInfo { Key = key });
		}
	}

	public void AwardAchievement(string key, [NotNull] AwardAchievementCallback callback)
	{
		if(AchievementAwarding != null) {
			AchievementAwarding(key);
		}
		// First throws when no achievement has the key, after the AchievementAwarding hook has
		// already run; the earned flag, _achievementAwarded and the callback are then skipped.
		var achievement = _achievements.First(item => item.Key == key);
		achievement.IsEarned = true;
		if(_achievementAwarded != null) {
			_achievementAwarded(key);
		}
		if(_usesDelayedBehavior) {
			_pendingActions.Enqueue(() => callback(key, false));
			return;
		}
		callback(key, false);
	}

	public void GetAchievements(SynchronizeAchievementsCallback callback)
	{
		if(AchievementsRequested != null) {
			AchievementsRequested();
		}
		if(_usesDelayedBehavior) {
			// The callback gets the provider's own list, so a delayed callback also sees awards
			// made after it was queued.
			_pendingActions.Enqueue(() => callback(_achievements, false));
			return;
		}
		callback(_achievements, false);
	}
}
