/*
 * Shows a coin badge and a rating multiplier badge while the matching income rate in GameManager's
 * statistics is above 1. Both badges refresh on each RateChanged event.
 */
using UIC;
using UnityEngine;
using Synovik.Core;

namespace Synovik.UI.UILogic
{
	public class PMBonusIndicator : ScreenLogicExtension {

        [SerializeField] GameObject _cointCoef;
        [SerializeField] GameObject _ratingCoef;

        public override void Init(UIC.UIScreen screen) {
            base.Init(screen);
            GameManager.GameStatistics.RateChanged += UpdateUI;
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // A rate of exactly 1 counts as no bonus and hides the badge.
            if(GameManager.GameStatistics.CoinIncomeRate > 1) _cointCoef.gameObject.SetActive(true);
            else _cointCoef.gameObject.SetActive(false);

            if (GameManager.GameStatistics.RatingIncomeRate > 1) _ratingCoef.gameObject.SetActive(true);
            else _ratingCoef.gameObject.SetActive(false);
        }
	}
}
