/*
 * Weapon that counts collected coins while equipped. When the count reaches requiredCoins, it
 * reports one extra coin collection to the statistics. Equip subscribes to the coin event and
 * zeroes the count; unequip unsubscribes.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Shovel : Weapon
    {
        [SerializeField] private int requiredCoins;

        public int RequiredCoinsTotal => requiredCoins;
        /// <summary>
        /// Clamped, so the -1 set after a bonus reads as 0 and counts above the target read as
        /// requiredCoins.
        /// </summary>
        public int CurrentCoinsCounter => Mathf.Clamp(currentCoins, 0, requiredCoins);
        private int currentCoins;
        
        protected override void OnEquip()
        {
            GameManager.GameStatistics.CoinCollectedEvent += OnCoinFound;
            currentCoins = 0;
        }

        protected override void OnUnequip()
        {
            GameManager.GameStatistics.CoinCollectedEvent -= OnCoinFound;
        }
        
        private void OnCoinFound()
        {
            currentCoins++;
            if (currentCoins >= requiredCoins)
            {
                // With -1 here, the next counted coin brings the count to 0.
                currentCoins = -1;
                GameManager.GameStatistics.CoinCollected();
            }
        }
    }
}
