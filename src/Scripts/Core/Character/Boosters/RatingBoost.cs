/*
 * Booster that passes coef to the rating income multiplier setter and logs its use on activation.
 * On deactivation it passes the reciprocal 1 / coef.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "RatingBooster",menuName = "Synovik/Boosters/Rating boost")]

    public class RatingBoost : Booster
    {
        [SerializeField] private float coef;
        
        protected override void OnActivation()
        {
            GameManager.GameStatistics.SetRatingIncomeMultiplier(coef);
            Debug.Log("Used booster <color=green>RATING</color>", this);
        }

        protected override void OnDeactivation()
        {
            // Uses the inverse of the activation value; for example, coef 1.5 gives about 0.667.
            GameManager.GameStatistics.SetRatingIncomeMultiplier(1 / coef);
        }
    }
}
