/*
 * A day cell variant that marks today's state with a background colour instead of button sprites
 * and day text.
 */
using UnityEngine;

namespace DefaultNamespace.DailyReward
{
    public class TopDailyReward : DayliRewardContainer
    {
        [SerializeField] private Color _today;
        [SerializeField] private Color _regular;
        [SerializeField] private UnityEngine.UI.Image _background;

        protected override void Fade()
        {
            // The colour uses the same test as the base UnFade's today branch: the current day
            // with a reward still pending.
            _background.color = Controller.Shop.DailyRewards.CurrentDay == _id && Controller.Shop.DailyRewards.HasReward
                ? _today
                : _regular;
            _completed.gameObject.SetActive(Completed);
            __fade.SetActive(Completed);
        }
        /// <summary>
        /// Both paths share one drawing, so the base past-day versus today branching changes
        /// nothing here.
        /// </summary>
        protected override void UnFade() => Fade();
    }
}
