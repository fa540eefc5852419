/*
 * Rolls chest rewards. PotentialReward, set up in the inspector, charges the chest's price in
 * GetReward and then makes a weighted random choice between gold, diamonds, a skin or a weapon.
 * Skin and weapon weights only count while matching equipment exists in the catalogue. An
 * equipment reward picks a rarity by a second weighted roll over the items list, then a random
 * item of that rarity, falling back to any item of the kind. Rerolls charge a cost that doubles
 * with each reroll after an opening, and Reward credits the result to the player's data when
 * Recieve is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Synovik.Meta.Chests
{
    [Serializable]
    public class PotentialReward
    {
        /// <summary>
        /// Amount range and weight for a gold reward; both ends of the range can be rolled.
        /// </summary>
        [SerializeField] private RangeProbabilityPair gold;
        
        [SerializeField] private RangeProbabilityPair diamonds;

        /// <summary>
        /// Rarity values with weights for equipment rewards; the last entry's rarity is kept when
        /// the roll lands in the final bucket.
        /// </summary>
        [SerializeField] private List<ValueProbabilityPair> items;
            
        [SerializeField] private float skinProbability;
        
        [SerializeField] private float weaponProbability;
        
        /// <summary>
        /// Doubles with each reroll; GetReward resets it to 1.
        /// </summary>
        private int rerollsMultiplier = 1;

        /// <summary>
        /// Chest from the last GetReward call; reroll cost and currency come from it, so GetReward
        /// must be called before rerolling.
        /// </summary>
        private Chest parentChest;

        /// <summary>
        /// A third of the chest price times the multiplier, truncated. A chest priced 90 rerolls
        /// for 30, then 60, then 120; a price of 10 gives 3.
        /// </summary>
        public int RerollCost => parentChest.Cost * rerollsMultiplier / 3;
        
        /// <summary>
        /// False without a PlayerDataManager; otherwise compares the balance in the chest's
        /// currency with the reroll cost.
        /// </summary>
        public bool CanReroll
        {
            get
            {
                if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
                {
                    if (parentChest.CostCurrency == Chest.CostType.Diamonds)
                    {
                        return ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= RerollCost;
                    }
                    else
                    {
                        return ManagerSingleton<PlayerDataManager>.Instance.Gold >= RerollCost;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets reward for opening
        /// </summary>
        /// <param name="chest">Chest that uses those rewards</param>
        /// <returns>Reward</returns>
        public Reward GetReward(Chest chest)
        {
            // Charges the full chest price in the chest's currency when player data exists, then
            // resets the reroll multiplier before rolling.
            parentChest = chest;
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                if (chest.CostCurrency == Chest.CostType.Diamonds)
                {
                    ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= chest.Cost;
                }
                else
                {
                    ManagerSingleton<PlayerDataManager>.Instance.Gold -= chest.Cost;
                }
            }
            rerollsMultiplier = 1;
            return GenerateReward();
        }

        /// <summary>
        /// Creates reward
        /// </summary>
        /// <returns>Reward</returns>
        public Reward GenerateReward()
        {
            // Skin and weapon rewards are only possible when the equipment catalogue holds at
            // least one item of that kind; weapons include both melee and ranged.
            bool hasAvailableSkins = MetaEntityManager.Instance.EquipmentData.Any(
                pair => pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.Skin);
            bool hasAvailableWeapon = MetaEntityManager.Instance.EquipmentData.Any(
                pair => pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.MeleeWeapon ||
                        pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon);
        
            Reward.RewardType rewardType = CalculateRewardType(hasAvailableSkins, hasAvailableWeapon);

            int goldReward = 0;
            int diamondReward = 0;
            EquipmentInfo invetoryItem = null;
            switch (rewardType)
            {
                case Reward.RewardType.Gold:
                    // Random.Range with ints excludes the upper bound, hence the +1 so MaxValue
                    // can be rolled.
                    goldReward = Random.Range(gold.MinValue, gold.MaxValue + 1);
                    break;
                case Reward.RewardType.Diamonds:
                    diamondReward = Random.Range(diamonds.MinValue, diamonds.MaxValue + 1);
                    break;
                case Reward.RewardType.Skin:
                case Reward.RewardType.Weapon:
                    // Both equipment kinds go through the same selection; the reward type tells it
                    // which kind to pick.
                    invetoryItem = GetAvailableEquipment(rewardType);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Only the field that matches the chosen type is non-zero or non-null.
            return new Reward(this, goldReward,diamondReward, invetoryItem,rewardType);
        }

        /// <summary>
        /// Returns null when the balance is too low. Otherwise it charges the current reroll cost,
        /// doubles the multiplier and rolls a fresh reward, so the charge happens before the cost
        /// doubles.
        /// </summary>
        public Reward RerollReward()
        {
            if (!CanReroll)
            {
                return null;
            }

            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                if (parentChest.CostCurrency == Chest.CostType.Diamonds)
                {
                    ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= RerollCost;
                }
                else
                {
                    ManagerSingleton<PlayerDataManager>.Instance.Gold -= RerollCost;
                }
            }
            
            rerollsMultiplier *= 2;
            return GenerateReward();
        }

        /// <summary>
        /// Draws a number below the sum of the active weights and walks the cumulative sums in the
        /// order gold, diamonds, skin, weapon. Example: weights 50, 30 and 20 with no weapons give
        /// a total of 100. A draw of 65 passes gold at 50 and lands in diamonds at 80.
        /// </summary>
        private Reward.RewardType CalculateRewardType(bool hasAvailableSkins, bool hasAvailableWeapons)
        {
            float totalProbability = gold.Probability + diamonds.Probability;
            if (hasAvailableSkins)
            {
                totalProbability += skinProbability;
            }

            if (hasAvailableWeapons)
            {
                totalProbability += weaponProbability;
            }
            
            float calculatedProbability = Random.Range(0f, totalProbability);

            
            float currentProbability = gold.Probability;
            
            if (currentProbability > calculatedProbability)
            {
                return Reward.RewardType.Gold;
            }

            currentProbability += diamonds.Probability;
            
            if (currentProbability > calculatedProbability)
            {
                return Reward.RewardType.Diamonds;
            }

            // A kind with no items adds zero weight, so its bucket is empty and it can't be
            // chosen.
            currentProbability += hasAvailableSkins ? skinProbability : 0;
            
            if (currentProbability > calculatedProbability)
            {
                return Reward.RewardType.Skin;
            }

            currentProbability += hasAvailableWeapons ? weaponProbability : 0;
             
            if (currentProbability > calculatedProbability)
            {
                return Reward.RewardType.Weapon;
            }

            // Reached only when the draw is not below the final cumulative sum, for example a draw
            // equal to the total; gold is returned in that case.
            Debug.LogError(
                $"Failed to calculate reward correctly. Returned Gold. CalculatedProbability: {calculatedProbability}. Current: {currentProbability}");
            return Reward.RewardType.Gold;
        }

        /// <summary>
        /// Picks a rarity by a weighted roll over items, then a random catalogue entry of the
        /// matching kind and rarity. For Weapon both melee and ranged items qualify; for Skin only
        /// skins do.
        /// </summary>
        private EquipmentInfo GetAvailableEquipment(Reward.RewardType rewardType)
        {
            EquipmentInfo.EquipmentType equipmentType = rewardType == Reward.RewardType.Skin
                ? EquipmentInfo.EquipmentType.Skin
                : EquipmentInfo.EquipmentType.MeleeWeapon;

            int expectedRarity = items[items.Count - 1].Value;

            float probabilitySum = 0f;

            foreach (var pair in items)
            {
                probabilitySum += pair.Probability;
            }
                
            float calculatedProbability = Random.Range(0f, probabilitySum);

                
            // The loop tests each cumulative sum before adding the next weight and picks the
            // previous entry. With weights 60, 30 and 10, a draw of 70 fails at 60, passes at 90
            // and picks the second entry. A draw of 95 finishes the loop and keeps the last
            // entry's rarity.
            float currentProbability = items[0].Probability;
                
            for (int i = 1; i < items.Count; i++)
            {
                if (currentProbability > calculatedProbability)
                {
                    expectedRarity = items[i - 1].Value;
                    break;
                }
                    
                currentProbability += items[i].Probability;
            }

            var itemsOfType = MetaEntityManager.Instance.EquipmentData
                .Where(pair => pair.Value.EquipmentClass == equipmentType || rewardType == Reward.RewardType.Weapon &&
                               pair.Value.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon).ToArray();
            var availableItems = itemsOfType.Where(pair => pair.Value.Rarity == expectedRarity).Select(pair => pair.Key).ToArray();
            // If no item has the rolled rarity, any item of the kind can be picked.
            if (availableItems.Length == 0)
                availableItems = itemsOfType.Select(pair => pair.Key).ToArray();

            // GenerateReward only chooses an equipment kind when at least one item of it exists,
            // so the array is not empty here.
            int itemIndex = Random.Range(0, availableItems.Length);
            return MetaEntityManager.Instance.EquipmentData[availableItems[itemIndex]];
        }
    }

    /// <summary>
    /// Integer range with a selection weight, both set in the inspector.
    /// </summary>
    [Serializable]
    public class RangeProbabilityPair
    {
        [SerializeField] private int minValue;
            
        [SerializeField] private int maxValue;

        [SerializeField] private float probability;

        public int MinValue => minValue;

        public int MaxValue => maxValue;

        public float Probability => probability;
    }
        
    /// <summary>
    /// Integer value, used as a rarity, with a selection weight, both set in the inspector.
    /// </summary>
    [Serializable]
    public class ValueProbabilityPair
    {
        [SerializeField] private int value;
            
        [SerializeField] private float probability;
            
        public int Value => value;

            
        public float Probability => probability;
    }

    /// <summary>
    /// Result of one chest roll. It keeps the PotentialReward that produced it, through which
    /// RerollReward can be called.
    /// </summary>
    [Serializable]
    public class Reward
    {
        [SerializeField]
        private int _gold;
        
        [SerializeField]
        private int _diamonds;
            
        [SerializeField]
        private EquipmentInfo _equipment;
        
        [SerializeField]
        private Booster _booster;
        
        [SerializeField] 
        private RewardType _rewardClass;
        
        [SerializeField]
        private int _id;
        
        public int Id => _id;

        public int Gold => _gold;

        public int Diamonds => _diamonds;
        
        public EquipmentInfo Equipment => _equipment;
        
        public RewardType RewardClass => _rewardClass;

        public PotentialReward PotentialReward { get; }

        public Booster Booster => _booster;

        public Reward(PotentialReward potentialReward, int gold,int diamonds, EquipmentInfo equipment,RewardType rewardType)
        {
            PotentialReward = potentialReward;
            _gold = gold;
            _diamonds = diamonds;
            _equipment = equipment;
            _rewardClass = rewardType;
        }
            
        public enum RewardType
        {
            Gold,
            Diamonds,
            Skin,
            Weapon,
            Booster,
            Multiple
        }

        /// <summary>
        /// Credits gold and diamonds, then grants the equipment or refunds its price in gold if it
        /// is already owned, and adds one booster when one is set. Nothing happens without a
        /// PlayerDataManager.
        /// </summary>
        public void Recieve()
        {
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                ManagerSingleton<PlayerDataManager>.Instance.Gold += Gold;
                ManagerSingleton<PlayerDataManager>.Instance.Diamonds += Diamonds;
                if (Equipment != null)
                {
                    if (!Equipment.HasBeenBought)
                    {
                        // if hasn't, buy for free (no charge)
                        ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.AddEquipment(Equipment);
                    }
                    else
                    {
                        // if already have, return gold
                        ManagerSingleton<PlayerDataManager>.Instance.Gold += Equipment.Cost;
                    }
                }

                if (_booster != null)
                {
                    ManagerSingleton<PlayerDataManager>.Instance.BoosterData.AddBooster(_booster, 1);
                }
                
            }
        }
    }
}
