/*
 * Weapon that overrides equip and unequip with empty bodies that do not call the base
 * implementations.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class BaseballBat : Weapon
    {
        protected override void OnEquip()
        {
        }

        protected override void OnUnequip()
        {
        }
    }
}
