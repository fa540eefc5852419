/*
 * Weapon that counts zombie kills while equipped and grants invincibility, tinted with the
 * configured color, each time the count reaches zombiesForInvincibility. Equip subscribes to the
 * kill event and zeroes the counter. Unequip unsubscribes. The counter restarts after each grant.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Shield : Weapon
    {
        [SerializeField] private int zombiesForInvincibility;
        [SerializeField] private float invicibilityDuration;

        protected override void OnEquip()
        {
            GameManager.GameStatistics.ZombieKilledEvent += OnZombieKill;
            
            currentZombiesKilled = 0;
        }

        protected override void OnUnequip()
        {
            GameManager.GameStatistics.ZombieKilledEvent -= OnZombieKill;
        }

        private int currentZombiesKilled;

        private void OnZombieKill()
        {
            currentZombiesKilled++;
            // With zombiesForInvincibility 5, the fifth kill triggers and counting restarts at
            // zero. A setting of 0 or 1 triggers on every kill.
            if (currentZombiesKilled >= zombiesForInvincibility)
            {
                GameManager.PlayerCharacter.StartInvincibility(invicibilityDuration, color, true);
                currentZombiesKilled = 0;
            }
        }

        [SerializeField] private Color color;
    }
}
