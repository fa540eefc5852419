/*
 * Exposes the ad-reward setup (a reset duration and a reward array). The current level and the
 * remaining time are read from the shop data manager, and timer updates and claim registration are
 * forwarded to it.
 */
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using PG.StandardExtensions;
using System;
using UnityEngine;

namespace Synovik.Meta.Economics
{
    [Serializable]
    public class AdReward
    {
        [SerializeField] private float resetDuration = 14400;

        [SerializeField] private Reward[] rewards = new Reward[3];

        public int CurrentRewardLevel => ManagerSingleton<ShopDataManager>.Instance.AdCurrentRewardLevel;

        /// <summary>
        /// A negative level means no reward is available and yields null; any other level indexes
        /// rewards directly.
        /// </summary>
        public Reward CurrentReward => CurrentRewardLevel < 0 ? null : rewards[CurrentRewardLevel];

        public float TimeRemain => ManagerSingleton<ShopDataManager>.Instance.AdRewardTimespan.RemainTime;

        public Reward[] Rewards => rewards;

        public void UpdateTimer()
        {
            ManagerSingleton<ShopDataManager>.Instance.UpdateAdRewardTimer(resetDuration);
        }

        public void RegisterRewardRecieved()
        {
            ManagerSingleton<ShopDataManager>.Instance.RegisterAdReward(rewards.Length);
        }
    }
}
