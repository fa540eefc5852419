/*
 * A designer-created asset that defines a purchasable chest: its ID, avatar, localized name and
 * description, price in one of two currencies, and a PotentialReward that produces the actual
 * reward. Buy checks the player's balance through the PlayerDataManager singleton and then asks
 * the PotentialReward for a reward built from this chest. Reroll forwards to the same
 * PotentialReward when it allows rerolling.
 */
using PG;
using PG.LanguageSystem;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Meta.Chests
{
    [CreateAssetMenu(fileName = "ChestData", menuName = "Synovik/Chests/Chest data")]
    public class Chest : ScriptableObject, IHasMetaID
    {
        [SerializeField]
        int chestID;
        public int InfoID => chestID;

        [SerializeField]
        Sprite avatar;

        public Sprite Avatar => avatar;
        
        [SerializeField]
        LanguageData _name;

        public string Name => _name.CurrentText;

		[SerializeField]
        LanguageData description;
		public string Description => description.CurrentText;

        public enum ChestType
        {
            Default
        }

        [SerializeField]
        ChestType _chestType;
        public ChestType ChestClass => _chestType;

        public enum CostType
        {
            Gold,
            Diamonds
        }

        [SerializeField]
        CostType costType;
        public CostType CostCurrency => costType;

        [SerializeField]
        int cost;
        public int Cost => cost;

        [SerializeField]
        PotentialReward potentialReward;
        public PotentialReward PotentialReward => potentialReward;

        /// <summary>
        /// False whenever PlayerDataManager has no instance; otherwise Diamonds compares the
        /// diamond balance and any other currency compares gold, inclusive, so a cost of 100 with
        /// exactly 100 gold gives true.
        /// </summary>
        public bool CanBuy => ManagerSingleton<PlayerDataManager>.IsInstantiated ?
                    (CostCurrency == CostType.Diamonds ?
                        ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= cost :
                        ManagerSingleton<PlayerDataManager>.Instance.Gold >= cost)
                    : false;

        public bool CanReroll => potentialReward.CanReroll;

        public Reward Buy()
        {
            // Callers get null rather than an exception when the chest is unaffordable and must
            // check for it.
            if (!CanBuy)
                return null;
            return potentialReward.GetReward(this);
        }

        public Reward Reroll()
        {
            // Null means the PotentialReward refused the reroll.
            if (!CanReroll)
                return null;
            return potentialReward.RerollReward();
        }

    }
}
