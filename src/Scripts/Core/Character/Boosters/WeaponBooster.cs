/*
 * Booster that turns on the player's weapon aimer with the InfoID of the configured range weapon
 * equipment.
 */
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "AmmoBooster",menuName = "Synovik/Boosters/Weapon")]
    public class WeaponBooster : Booster
    {
        [SerializeField] private EquipmentInfo rangeWeapon;
        
        protected override void OnActivation()
        {
            // When no equipment is assigned, 0 is passed as the ID. The empty deactivation hook
            // never turns the aimer off.
            GameManager.PlayerCharacter.WeaponAimer.SetActiveState(true, rangeWeapon != null ? rangeWeapon.InfoID : 0);
        }

        protected override void OnDeactivation()
        {
           
        }
    }
}
