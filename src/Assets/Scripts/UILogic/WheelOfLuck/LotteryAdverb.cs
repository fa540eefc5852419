/*
 * Rewarded-ad button for the lottery wheel: once the ad result arrives, a successful view triggers
 * the wheel's ad roll and increments the watched-ads statistic, and either outcome is logged.
 */
using Assets.Scripts.PG.Services.Adverb;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class LotteryAdverb : RewardAdverbButton
    {
        [SerializeField] private FortuneWheel _wheel;

        private void Awake()
        {
            if (_wheel == null)
                _wheel = FindObjectOfType<FortuneWheel>();
            if (_wheel == null)
                Debug.Log("<color=red>Fortune Whell is NULL</color>");
        }

        protected override void GetReward(bool isShowned)
        {
            // Searched for again here when Awake found no wheel; without one the result is logged
            // and ignored.
            if (_wheel == null)
                _wheel = FindObjectOfType<FortuneWheel>();
            if (_wheel == null)
            {
                Debug.Log("<color=red>Fortune Whell is NULL</color>");
                return;
            }
            // Calls AdRoll directly, skipping FortuneWheel.Spin's own ad prompt; AdRoll still
            // returns early while a spin is running.
            if (isShowned)
            {
                _wheel.AdRoll();
                ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched++;
            }

            if (isShowned)
                Debug.Log("<color=green> ADS SPIN</color>");
            else
                Debug.Log("<color=red> ADS NOT SHOWED</color>");
        }
    }
}
