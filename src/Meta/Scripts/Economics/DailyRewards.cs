/*
 * Keeps the inspector-set list of daily rewards and a daily prize limit. Claim progress is not
 * stored here: the last claimed day, the current day and the prize counter are all read from the
 * ShopDataManager singleton, and both register methods write back through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Synovik.Meta.Chests;
using PG.StandardExtensions;
using Synovik.Meta.Data;

namespace Synovik.Meta.Economics
{
    [Serializable]
    public class DailyRewards
    {
        [Header("Daily rewards")]
        [SerializeField] private List<Reward> dailyRewards = new List<Reward>(7);
        public List<Reward> DailyRewardsList => dailyRewards;

        public int LastRecievedDay => ManagerSingleton<ShopDataManager>.Instance.LastReceivedRewardDay;
        public int CurrentDay => ManagerSingleton<ShopDataManager>.Instance.CurrentRewardDay;
        /// <summary>
        /// A reward is claimable only when the current day is past the last claimed day and the
        /// prize counter has reached dailyPrizeAmount. For example, with a limit of 3 and a counter
        /// of 2, this returns false.
        /// </summary>
        public bool HasReward => LastRecievedDay < CurrentDay && !CanSpawnMoreDailyPrizes;
        /// <summary>
        /// CurrentDay is used as a direct list index, so it must stay between 0 and the list count
        /// minus one.
        /// </summary>
        public Reward CurrentReward => dailyRewards[CurrentDay];

        [Header("Daily prizes")] [SerializeField]
        private int dailyPrizeAmount;

        public int DailyPrizeAmount => dailyPrizeAmount;

        public int DailyPrizeCurrentCounter => ManagerSingleton<ShopDataManager>.Instance.CurrentDailyPrizeCounter;

        public bool CanSpawnMoreDailyPrizes => DailyPrizeCurrentCounter < dailyPrizeAmount;

        public event Action DailyPrizeRecieved;

        public void RegisterRewardRecieve()
        {
            // Does nothing when no reward is claimable, so repeated calls record at most one
            // claim.
            if (!HasReward) return;
            
            ManagerSingleton<ShopDataManager>.Instance.RegisterRewardRecieve();
        }

        public void RegisterDailyPrize()
        {
            ManagerSingleton<ShopDataManager>.Instance.RegisterDailyPrize();
            // The event is raised after the counter is updated, so listeners see the new count.
            DailyPrizeRecieved?.Invoke();
        }
    }
}
