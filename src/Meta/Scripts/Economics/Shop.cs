/*
 * Gives UI code one place to reach the lottery, daily rewards, ad reward, boosters and
 * diamond-for-gold deals. It also builds filtered equipment lists from the shop's own stock joined
 * with what the player already owns. On Start it buys each default-owned item the player lacks. If
 * no melee weapon is equipped, it then equips the first owned default melee weapon. Currency
 * changes go straight to the PlayerDataManager singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;
using PG.StandardExtensions;

using Synovik.Core.Character.Boosters;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UnityEngine.Events;

namespace Synovik.Meta.Economics
{
    public class Shop : MonoBehaviour
    {
        [SerializeField] private Lottery lottery;
        [SerializeField] private DailyRewards dailyRewards;
        [SerializeField] private AdReward adReward;

        [SerializeField, ReorderableList] private List<EquipmentInfo> availableEquipment;

        [SerializeField] private List<Booster> availableBoosters;

        public Lottery Lottery => lottery;
        public DailyRewards DailyRewards => dailyRewards;
        public AdReward AdReward => adReward;

        public List<Booster> AvailableBoosters => availableBoosters;

        /// <summary>
        /// Joins the shop stock with the definitions of all owned equipment and removes duplicates.
        /// Owned items that the shop no longer stocks are still listed, and a new list is built on
        /// every access.
        /// </summary>
        public List<EquipmentInfo> AllInGameEquipment => new List<EquipmentInfo>().Union(availableEquipment).Union(ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.OwnedEquipment.Select(equipment => equipment.Data)).Distinct().ToList();
        public List<EquipmentInfo> AllInGameSkins => AllInGameEquipment.Where((info) => info.EquipmentClass == EquipmentInfo.EquipmentType.Skin).ToList();
        public List<EquipmentInfo> AllInGameWeapons => AllInGameEquipment.Where((info) => info.EquipmentClass == EquipmentInfo.EquipmentType.MeleeWeapon || info.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon).ToList();

        /// <summary>
        /// Unlike the AllInGame lists, these read only the shop stock and leave out anything
        /// already owned.
        /// </summary>
        public List<EquipmentInfo> AvailableSkins => availableEquipment.Where((info) => info.EquipmentClass == EquipmentInfo.EquipmentType.Skin && !info.HasBeenBought).ToList();
        public List<EquipmentInfo> AvailableWeapons => availableEquipment.Where((info) => (info.EquipmentClass == EquipmentInfo.EquipmentType.MeleeWeapon || info.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon) && !info.HasBeenBought).ToList();

        //others

        [Header("Sounds")] 
        [SerializeField] private AudioClip buyForDiamonds;
        [SerializeField] private AudioClip buyForGold;
        [SerializeField] private AudioClip buyDiamonds;

        [SerializeField] private List<DiamondsForGold> diamondsForGold;
        public List<DiamondsForGold> DiamondsForGoldDeals => diamondsForGold;
        private void Start()
        {
            // Buy charges the item's cost in its currency and adds it to owned equipment, so
            // default items are paid for like any other purchase.
            foreach (var item in availableEquipment)
            {
                if (!item.HasBeenBought && item.OwnedByDefault)
                    item.Buy();
            }

            // Uses the EquipmentData state left by the purchases above. The return stops after the
            // first match, so at most one weapon is equipped. The equip call passes true, so no
            // change event fires at startup.
            if (ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CurrentMeleeWeapon == null)
            {
                foreach (var item in ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.OwnedMeleeWeapons)
                {
                    if (item.Data.OwnedByDefault)
                    {
                        item.Equip(true);
                        return;
                    }
                }
            }

        }

        public void GetCurrentSale()
        {
        }

        public void PurchaseDiamonds(int amount)
        {
            // If the player data manager does not exist yet, the purchase is dropped silently.
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
                ManagerSingleton<PlayerDataManager>.Instance.Diamonds += amount;
        }
    }

    /// <summary>
    /// One inspector-set trade of a fixed number of diamonds for a fixed amount of gold.
    /// </summary>
    [Serializable]
    public class DiamondsForGold
    {
        [SerializeField] private int diamonds;
        [SerializeField] private int gold;
        
        public int Diamonds => diamonds;
        public int Gold => gold;

        /// <summary>
        /// Only the diamond balance is checked. With a deal of 10 for 500 and a balance of 12, this
        /// returns true; after Buy the balance is 2 diamonds and gold has risen by 500.
        /// </summary>
        public bool CanBuy
        {
            get
            {
                if (!ManagerSingleton<PlayerDataManager>.IsInstantiated)
                    return false;

                if (ManagerSingleton<PlayerDataManager>.Instance.Diamonds < diamonds)
                    return false;

                return true;
            }
        }

        public void Buy()
        {
            if (!CanBuy) return;

            ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= diamonds;
            ManagerSingleton<PlayerDataManager>.Instance.Gold += gold;
        }
    }
}
