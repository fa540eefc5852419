/*
 * A player's owned copy of an EquipmentInfo definition, plus an equipped flag. Equip first clears
 * every equipped item of the same class through EquipmentData without raising events. It then sets
 * its own flag and can raise a single change event for that class. Serialization saves only the
 * definition ID and the flag, and rebuilds Data by looking the ID up in MetaEntityManager.
 */
using System;
using System.Runtime.Serialization;
using Synovik.Meta.Data;
using NaughtyAttributes;
using Synovik.Core;
using Synovik.Core.Character.Boosters;
using PG.LanguageSystem;
using UnityEngine;
using UnityEngine.Events;
using PG.ObjectPooling;
using PG.StandardExtensions;
using Synovik.Core.Camera;

namespace Synovik.Meta.Equipment
{
    [Serializable]
    public class Equipment : ISerializable
    {
        public readonly EquipmentInfo Data;
        public bool IsEquipped { get; private set; }

        public Equipment(EquipmentInfo info)
        {
            Data = info;
        }

        public void Equip(bool supressEquipmentCall = false)
        {
            // The same-class clear runs before the flag is set, so this item ends up the only
            // equipped item of its class.
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated) ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.UnequipByType(Data.EquipmentClass, true);

            IsEquipped = true;

            if (ManagerSingleton<PlayerDataManager>.IsInstantiated && !supressEquipmentCall) ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CallEquipmentChanged(Data.EquipmentClass);
        }

        public void Unequip(bool supressEquipmentCall = false)
        {
            IsEquipped = false;

            if (ManagerSingleton<PlayerDataManager>.IsInstantiated && !supressEquipmentCall) ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CallEquipmentChanged(Data.EquipmentClass);
        }

        private Equipment(SerializationInfo info, StreamingContext context)
        {
            // The stored ID is looked up in MetaEntityManager's equipment table, which must be
            // loaded before saved equipment is deserialized.
            Data = MetaEntityManager.Instance.EquipmentData[info.GetValue("DataID", 0)];
            IsEquipped = info.GetBoolean("IsEquipped", false);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DataID", Data.InfoID);
            info.AddValue("IsEquipped", IsEquipped);
        }
    }
}
