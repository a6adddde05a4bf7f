/*
 * Stands in when achievements cannot be used: both operations throw GameUpdateRequiredException
 * with the same resource message and never call the callback.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.GamerServices;
using CYVEREX.Framework.GamerServices;

/// <summary>
/// 表示在成就服务不可用时使用的成就提供程序。
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
internal sealed class UnavailableAchievementProvider : IAchievementDataProvider
{
	public void AwardAchievement(string key, AwardAchievementCallback callback)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}

	public void GetAchievements(SynchronizeAchievementsCallback callback)
	{
		throw new GameUpdateRequiredException(ResourceStrings.LoadString(2138778215));
	}
}
