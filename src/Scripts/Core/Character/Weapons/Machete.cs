/*
 * Weapon that raises the player's maximum lives by additionalLives when equipped and lowers them
 * by the same amount on unequip.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Machete : Weapon
    {
        [SerializeField] private int additionalLives;
        protected override void OnEquip()
        {
            GameManager.PlayerCharacter.MaxNumberOfLives += additionalLives;
        }

        protected override void OnUnequip()
        {
            GameManager.PlayerCharacter.MaxNumberOfLives -= additionalLives;
        }
    }

}
