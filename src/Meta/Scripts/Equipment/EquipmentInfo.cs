/*
 * A designer-made asset that describes one item: its ID, localized name and description, icon,
 * preview, class, rarity, price and currency. Ownership is not stored on the asset. It is found by
 * matching the ID against the player's owned equipment, and the same lookup returns the owned
 * Equipment instance. Buy deducts the price in the matching currency and registers the asset as
 * owned.
 */
using System;
using System.Linq;
using Synovik.Meta.Data;
using NaughtyAttributes;
using static Synovik.Core.Props.Currency;
using PG.LanguageSystem;
using UnityEngine;

namespace Synovik.Meta.Equipment
{
    [CreateAssetMenu(menuName = "Synovik/Equipment/Equipment data", fileName = "EquipmentData")]
    public class EquipmentInfo : ScriptableObject, IHasMetaID
    {
        public enum EquipmentType
        {
            Skin,
            MeleeWeapon,
            RangeWeapon
        }

        /// <summary>
        /// Ownership checks and save loading both match on this value, so each asset needs its own
        /// distinct ID.
        /// </summary>
        [SerializeField] private int ID;
        public int InfoID => ID;

        [SerializeField] private LanguageData _name;
        public string Name => _name.CurrentText;

        [SerializeField, ShowAssetPreview(64, 64)] private Sprite _icon;
        public Sprite Icon => _icon;

        [SerializeField] private EquipmentPreview previewObject;
        public EquipmentPreview PreviewObject => previewObject;

        [SerializeField] private LanguageData description;
        public string Description => description.CurrentText;

        [SerializeField] private EquipmentType equipmentType;
        public EquipmentType EquipmentClass => equipmentType;

        [SerializeField, Range(1, 4)] private int rarity;
        public int Rarity => rarity;

        [SerializeField] private CurrencyType type;

        [SerializeField] private int cost;
        public int Cost => cost;

        [SerializeField] private bool ownedByDefault;
        public bool OwnedByDefault => ownedByDefault;

        public bool CanBuy
        {
            get
            {
                // Any currency other than Diamond is priced in gold.
                switch (type)
                {
                    case CurrencyType.Diamond:
                        return ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= cost;
                    case CurrencyType.Coin:
                    default:
                        return ManagerSingleton<PlayerDataManager>.Instance.Gold >= cost;
                }
            }
        }

        public bool HasBeenBought
        {
            get
            {
                // Without a player data manager, every item reports as not bought.
                if (ManagerSingleton<PlayerDataManager>.IsInstantiated) 
                    return ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.OwnedEquipment.Select(equipment => equipment.Data.ID).Contains(ID);

                return false;
            }
        }
        public Equipment Equipment
        {
            get
            {
                // Returns null for unowned items. Otherwise it returns the first owned entry with
                // this ID.
                if (!HasBeenBought || !ManagerSingleton<PlayerDataManager>.IsInstantiated)
                    return null;

                return ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.OwnedEquipment.FirstOrDefault(equipment => equipment.Data.ID == ID);
            }
        }
        public CurrencyType Type => type;

        public void Buy()
        {
            // Buying only stops for items that are already owned. Buy does not check CanBuy, so
            // callers that need an affordability check must make it first.
            if (HasBeenBought) return;

            switch (type)
            {
                case CurrencyType.Diamond:
                    ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= cost;
                    break;
                case CurrencyType.Coin:
                default:
                    ManagerSingleton<PlayerDataManager>.Instance.Gold -= cost;
                    break;
            }

            ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.AddEquipment(this);
        }
        
        /// <summary>
        /// Each call creates a new, unequipped Equipment that is not yet part of owned equipment.
        /// </summary>
        public Equipment GetInstance()
        {
            return new Equipment(this);
        }

        public void Preview()
        {

        }
    }
}
