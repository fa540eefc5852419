/*
 * Weapon whose activation plays its visual and applies a rating income multiplier. It also
 * schedules a timed reset after ratingDuration through Invoke. Unequipping cancels any pending
 * reset and resets fully with multiplier 1.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Axe : Weapon
    {
        [SerializeField] private float ratingCoeficient = 1;
        [SerializeField] private float ratingDuration;
        
        
        protected override void OnActivate()
        {
            PlayVisual();
            
            GameManager.GameStatistics.SetRatingIncomeMultiplier(ratingCoeficient, true, true);
            // Invoke finds the method by this string. Renaming ResetRatingMultiplier breaks the
            // call without a compile error.
            Invoke("ResetRatingMultiplier", ratingDuration);
            
            base.OnActivate();
        }

        protected override void OnUnequip()
        {
            base.OnUnequip();
            CancelInvoke("ResetRatingMultiplier");
            ResetRatingMultiplier(true);
        }

        private void ResetRatingMultiplier()
        {
            ResetRatingMultiplier(false);
        }

        private void ResetRatingMultiplier(bool cleanCompletely = false)
        {
            // A timed reset passes 1 / ratingCoeficient, for example 0.5 for a coefficient of 2. A
            // full clean on unequip passes 1.
            GameManager.GameStatistics.SetRatingIncomeMultiplier(cleanCompletely ? 1 : 1 / ratingCoeficient, true, false);
            ResetVisual();
        }
    }
}
