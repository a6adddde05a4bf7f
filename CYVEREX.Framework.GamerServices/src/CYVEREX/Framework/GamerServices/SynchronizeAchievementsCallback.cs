/*
 * Delegate that receives a collection of achievement info and a failure flag.
 */
using System.Collections.Generic;

namespace CYVEREX.Framework.GamerServices
{
    public delegate void SynchronizeAchievementsCallback(ICollection< AchievementInfo> achievements, bool failed);
}
