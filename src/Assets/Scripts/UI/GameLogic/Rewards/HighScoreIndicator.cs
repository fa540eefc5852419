/*
 * On show, prints the score last registered on the linked RewardIdicator.
 */
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic.Rewards
{
	public class HighScoreIndicator : ScreenLogicExtension
	{
		[SerializeField] private TextMeshProUGUI _amount;
		[SerializeField] private RewardIdicator _idicator;

		public override void Show()
		{
			_amount.text = "" + _idicator.ScoreValue;
		}
	}
}
