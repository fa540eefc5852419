/*
 * Holds the player's owned equipment in one list and derives filtered views by equipment class.
 * Every view property builds a new list on each read, so changing a returned list leaves
 * OwnedEquipment untouched. Equipped state lives on each Equipment item, and the Current
 * properties pick the first equipped item of their class. Notifications are split: AddEquipment
 * raises only EquipmentChanged, while CallEquipmentChanged also raises the event for the item's
 * class. Serialization stores just the list.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using PG;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using static PG.StandardExtensions.SerializationInfoExtensions;

namespace Synovik.Meta.Data
{
    using Equipment = Synovik.Meta.Equipment.Equipment;

    [Serializable]
    public class EquipmentData : ISerializable
    {
        public readonly List<Equipment> OwnedEquipment;

        public List<Equipment> OwnedSkins => (from equipment in OwnedEquipment where equipment.Data.EquipmentClass == EquipmentInfo.EquipmentType.Skin select equipment) .ToList();

        /// <summary>
        /// Melee weapons come first, then ranged. Union also drops any item that appears in both
        /// lists, judged by its equality.
        /// </summary>
        public List<Equipment> OwnedWeapons => new List<Equipment>().Union(OwnedMeleeWeapons).Union(OwnedRangeWeapons) .ToList();

        public List<Equipment> OwnedMeleeWeapons => (from equipment in OwnedEquipment where equipment.Data.EquipmentClass == EquipmentInfo.EquipmentType.MeleeWeapon select equipment) .ToList();

        public List<Equipment> OwnedRangeWeapons => (from equipment in OwnedEquipment where equipment.Data.EquipmentClass == EquipmentInfo.EquipmentType.RangeWeapon select equipment) .ToList();

        /// <summary>
        /// Returns null when no weapon of that class is equipped.
        /// </summary>
        public Equipment CurrentMeleeWeapon => OwnedMeleeWeapons.FirstOrDefault(equipment => equipment.IsEquipped);
        public Equipment CurrentRangeWeapon => OwnedRangeWeapons.FirstOrDefault(equipment => equipment.IsEquipped);
        public Equipment CurrentSkin
        {
            get
            {
                Equipment equipedSkin = null;
                foreach(var skin in OwnedSkins)
                {
                    if(skin.IsEquipped)
                    {
                        equipedSkin = skin;
                        break;
                    }
                }

                // When no skin is equipped, the first bought skin is equipped with the equipment
                // call suppressed, so reading this property can change state. First throws
                // InvalidOperationException if no owned skin has been bought.
                if(equipedSkin == null)
                {
                    equipedSkin = OwnedSkins.First(equipment => equipment.Data.HasBeenBought);
                    equipedSkin.Equip(supressEquipmentCall: true);
                }

                return equipedSkin;
            }
        }

        public event Action EquipmentChanged;
        public event Action WeaponsChanged;
        public event Action SkinChanged;


        public EquipmentData()
        {
            OwnedEquipment = new List<Equipment>();
        }

        public void AddEquipment(EquipmentInfo equipmentData)
        {
            // Stores whatever GetInstance returns and does not check for duplicates, so adding the
            // same info twice yields two entries.
            OwnedEquipment.Add(equipmentData.GetInstance());

            EquipmentChanged?.Invoke();
        }

        public void UnequipByType(EquipmentInfo.EquipmentType equipmentType, bool supressEquipmentCall = false)
        {
            // Unequips every equipped item of the class, not just one, and passes
            // supressEquipmentCall through to each Unequip.
            var currentClassEquipment = OwnedEquipment.Where(equipment => equipment.Data.EquipmentClass == equipmentType && equipment.IsEquipped);
            foreach (var equipment in currentClassEquipment)
            {
                equipment.Unequip(supressEquipmentCall);
            }
        }

        public void CallEquipmentChanged(EquipmentInfo.EquipmentType equipmentType)
        {
            EquipmentChanged?.Invoke();

            // Any type other than Skin, MeleeWeapon or RangeWeapon throws, but only after
            // EquipmentChanged has already fired.
            switch (equipmentType)
            {
                case EquipmentInfo.EquipmentType.Skin:
                    SkinChanged?.Invoke();
                    break;

                case EquipmentInfo.EquipmentType.MeleeWeapon:
                case EquipmentInfo.EquipmentType.RangeWeapon:
                    WeaponsChanged?.Invoke();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(equipmentType), equipmentType, null);
            }
        }

        #region ISerializable

        private EquipmentData(SerializationInfo info, StreamingContext context)
        {
            // A missing key yields an empty list.
            OwnedEquipment = info.GetValue("OwnedEquipment", new List<Equipment>());
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("OwnedEquipment", OwnedEquipment);
        }

        #endregion
    }
}
