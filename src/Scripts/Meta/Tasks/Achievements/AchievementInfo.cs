/*
 * Achievement definition asset whose prize is always paid in diamonds; GetInstance makes a fresh
 * Achievement, which subscribes to its statistic at once.
 */
using UnityEngine;

namespace Synovik.Meta.Tasks.Achievements
{
    [CreateAssetMenu(fileName = "AchievementData", menuName = "Synovik/Tasks/Achievement data")]
    public class AchievementInfo : TaskInfo
    {
        public override PrizeType PrizeCurrency => PrizeType.Diamonds;

        public Achievement GetInstance() => new Achievement(this);
    }
}
