/*
 * Keeps the HUD's coin count and health images in step with game events. Init subscribes to the
 * coin-collected and damage events, so it must run after GameManager's statistics and player
 * character exist.
 */
using UnityEngine;
using UnityEngine.UI;
using Synovik.Core;

namespace Synovik.UI {
    public class PlayModeContoller : MonoBehaviour {
        [SerializeField] private Text coinAmount;
        [SerializeField] private GameObject[] healthImages;
        public void Init() {
            GameManager.GameStatistics.CoinCollectedEvent += UpdateCoins;
            GameManager.PlayerCharacter.DamageTaken += SetHealth;
        }

        private void UpdateCoins() {
            coinAmount.text = GameManager.GameStatistics.CoinsPicked.ToString();
        }

        private void SetHealth() {
            int numLives = GameManager.PlayerCharacter.NumberOfLives;
            // Any array size other than exactly three leaves the images unchanged.
            if (healthImages.Length != 3) {
                return;
            }
            for (int i = 0; i < 3; i++) {
                // An image shows only when its index is below lives minus one, so with 3 lives
                // images 0 and 1 show and image 2 is hidden.
                healthImages[i].SetActive(i < numLives - 1);
            }
        }
    }
	
}
