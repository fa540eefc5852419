/*
 * Booster that adds amount to the player's current lives on activation and subtracts the same
 * amount on deactivation. Lives lost in between are not taken into account, so the full amount is
 * removed either way.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "HealthBooster",menuName = "Synovik/Boosters/Health boost")]
    public class HealthBoost : Booster
    {
        [SerializeField] private int amount;
        
        protected override void OnActivation()
        {
            GameManager.PlayerCharacter.NumberOfLives += amount;
        }

        protected override void OnDeactivation()
        {
            GameManager.PlayerCharacter.NumberOfLives -= amount;
        }
    }
}
