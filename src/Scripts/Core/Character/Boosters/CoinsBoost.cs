/*
 * Booster that passes coef to the coin income multiplier setter on activation and its reciprocal
 * on deactivation.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "CoinBooster",menuName = "Synovik/Boosters/Coin boost")]
    public class CoinsBoost : Booster
    {
        [SerializeField] private float coef;
        
        protected override void OnActivation()
        {
            GameManager.GameStatistics.SetCoinIncomeMultiplier(coef);
        }

        protected override void OnDeactivation()
        {
            // Passes the inverse of the activation value; for example, coef 2 gives 0.5.
            GameManager.GameStatistics.SetCoinIncomeMultiplier(1 / coef);
        }
        
        
    }
}
