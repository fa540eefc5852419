/*
 * Draws the controller's running gold and diamond totals, shortened by UICurrencyPanel, into
 * whichever of its two texts are assigned.
 */
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic.UIReward
{
	public class UIRewardContainer : UIContainer
	{
		[SerializeField] private TextMeshProUGUI _goldAmount;
		[SerializeField] private TextMeshProUGUI _diamondsAmount;
		private UIRewardController _controller;

		public void Init(UIRewardController controller)
		{
			_controller = controller;
			Init();
		}

		public override void UpdateUI()
		{
			base.UpdateUI();

			// A container may have only one of the two texts; the missing one is skipped.
			if (_goldAmount != null)
			{
				_goldAmount.text = "x " + UICurrencyPanel.Shorten(_controller.Gold);
			}

			if (_diamondsAmount != null)
			{
				_diamondsAmount.text = "x " + UICurrencyPanel.Shorten(_controller.Diamonds);
			}
		}
	}
}
