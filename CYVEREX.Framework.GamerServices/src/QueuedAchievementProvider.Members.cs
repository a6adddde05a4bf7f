using System;
using CYVEREX.Framework.GamerServices;

/// <summary>
/// The notifications and the queue runner of <see cref="QueuedAchievementProvider" />.
/// </summary>
internal sealed partial class QueuedAchievementProvider
{
	/// <summary>
	/// Gets or sets the function called with the key before an achievement is awarded.
	/// </summary>
	public Action<string> AchievementAwarding
	{
		get
		{
			return _achievementAwarding;
		}
		set
		{
			_achievementAwarding = value;
		}
	}

	/// <summary>
	/// Gets or sets the function called before the achievements are handed out.
	/// </summary>
	public Action AchievementsRequested
	{
		get
		{
			return _achievementsRequested;
		}
		set
		{
			_achievementsRequested = value;
		}
	}

	/// <summary>
	/// Runs the queued callbacks in the order they were queued, including any queued while they run.
	/// </summary>
	public void ExecutePendingActions()
	{
		while(_pendingActions.Count > 0) {
			_pendingActions.Dequeue()();
		}
	}
}
