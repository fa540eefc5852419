/*
 * Draws a weighted random reward in a lottery that can be paid for by a free-roll timer, an
 * ad-roll timer or diamonds. Each Roll method checks its Can property and returns null if the roll
 * is not allowed; otherwise it spends the cost and calls CalculateLoot. CalculateLoot picks a
 * reward table by the shop's stored roll counter and draws from it. It then either resets the
 * counter to 1 or advances it, depending on the reward type.
 */
using System.Collections.Generic;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Meta
{
    [System.Serializable]
    public class Lottery
    {
        /// <summary>
        /// Tables are tried in list order; the last one also serves any counter that matches no
        /// range.
        /// </summary>
        [SerializeField] private List<RangeRewardEntry> rewards;
        /// <summary>
        /// Reward types that reset the roll counter to 1 when won.
        /// </summary>
        [SerializeField] private List<Reward.RewardType> cleanRewardCounTypes;
        [SerializeField] private int diamondRollPrice;

        public bool CanRollForFree => ManagerSingleton<ShopDataManager>.Instance.FreeRollTimeSpan.IsElapsed;
        public bool CanRollForAd => ManagerSingleton<ShopDataManager>.Instance.AdRollTimeSpan.IsElapsed;
        public bool CanRollForDiamonds => ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= DiamondRollPrice;
        public float FreeRollWaitTime => ManagerSingleton<ShopDataManager>.Instance.FreeRollTimeSpan.RemainTime;
        public float AdRollWaitTime => ManagerSingleton<ShopDataManager>.Instance.AdRollTimeSpan.RemainTime;
        public int DiamondRollPrice => diamondRollPrice;

        public Reward RollForFree()
        {
            if (!CanRollForFree) return null;

            ManagerSingleton<ShopDataManager>.Instance.ResetFreeRollTimer();
            return CalculateLoot();
        }

        public Reward RollForAd()
        {
            if (!CanRollForAd) return null;

            ManagerSingleton<ShopDataManager>.Instance.ResetAdRollTimer();
            return CalculateLoot();
        }

        public Reward RollForDiamonds()
        {
            if (!CanRollForDiamonds) return null;

            ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= DiamondRollPrice;
            return CalculateLoot();
        }

        private Reward CalculateLoot()
        {
            var rewardEntries = GetRewardEntries();
            var reward = CalculateReward(rewardEntries);

            // Resetting on the chosen reward types makes the next roll start again from the first
            // range, while any other reward moves the counter one step on.
            if (cleanRewardCounTypes.Contains(reward.RewardClass))
                ManagerSingleton<ShopDataManager>.Instance.LotteryRollCounts = 1;
            else
                ManagerSingleton<ShopDataManager>.Instance.LotteryRollCounts++;

            return reward;
        }

        /// <summary>
        /// Weights are turned into running totals, and a uniform roll picks the first total above
        /// it. Weights 2, 3 and 5 give bounds 2, 5 and 10, so a roll of 4.2 picks index 1. Weights
        /// need not sum to 1. Unity's float Random.Range can return the upper bound itself; that
        /// value matches no bound and leaves index 0.
        /// </summary>
        private Reward CalculateReward(List<RewardEntry> rewardEntries)
        {
            List<float> probabilitiesRange = new List<float>();
            float maximumValue= 0;
            foreach (var entry in rewardEntries)
            {
                maximumValue += entry.Probability;
                probabilitiesRange.Add(maximumValue);
            }

            int selectedIndex = 0;
            var selectedProbability = Random.Range(0, maximumValue);

            for (int i = 0; i < probabilitiesRange.Count; i++)
            {
                if (probabilitiesRange[i] > selectedProbability)
                {
                    selectedIndex = i;
                    break;
                }
            }

            return rewardEntries[selectedIndex].Reward;
        }

        /// <summary>
        /// Ranges are inclusive on both ends: with a counter of 4 and ranges 1 to 3 and 4 to 6, the
        /// second table is used.
        /// </summary>
        private List<RewardEntry> GetRewardEntries()
        {
            foreach (var entry in rewards)
            {
                int counter = ManagerSingleton<ShopDataManager>.Instance.LotteryRollCounts;
                if (counter >= entry.MinSpin && counter <= entry.MaxSpin) return entry.RewardEntries;
            }

            return rewards[rewards.Count - 1].RewardEntries;
        }
    }

    [System.Serializable]
    public class RangeRewardEntry
    {
        [SerializeField] private List<RewardEntry> rewardEntries;
        [SerializeField] private int minSpin;
        [SerializeField] private int maxSpin;

        public List<RewardEntry> RewardEntries => rewardEntries;
        public int MinSpin => minSpin;
        public int MaxSpin => maxSpin;
    }

    [System.Serializable]
    public class RewardEntry
    {
        [SerializeField] private Reward reward;
        [SerializeField] private float probability;

        public Reward Reward => reward;
        public float Probability => probability;
    }
}
