/*
 * Shows one ad-gated free reward slot. SetReward stores a Reward and draws its amount and icon
 * from the controller's sprites. When the rewarded ad callback reports the ad was shown, GetReward
 * grants the reward once and greys the slot out. Fade sets _received and SetReward and UnFade
 * clear it, so together they decide whether a callback can pay out. Init must run before any other
 * call, because every visual reads sprites or colors from the controller.
 */
using Assets.Scripts.PG.Services.Adverb;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.FreeReward
{
	public class UIFreeRewardBox : RewardAdverbButton
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Image _button;
		[SerializeField] private Image _rewardIcon;
		[SerializeField] private TextMeshProUGUI _amount;
		[SerializeField] private GameObject _fade;
		[SerializeField] private GameObject _completed;
		[SerializeField] private GameObject _uncompleted;
		private Reward _reward;
		private UIFreeRewardController _controller;
		/// <summary>
		/// True once the slot has been granted or faded; while set, GetReward pays nothing.
		/// </summary>
		private bool _received;

		public void Init(UIFreeRewardController controller)
		{
			_controller = controller;
		}

		public void UnFade()
		{
			_icon.color = _controller.IconUnFaden;
			_button.sprite = _controller.UnFadenButton;
			_fade.gameObject.SetActive(false);
			_received = false;
		}

		public void Fade(bool completed)
		{
			_icon.color = _controller.IconFaden;
			_button.sprite = _controller.FadenButton;
			_fade.gameObject.SetActive(true);
		
			_received = true;

			_completed.SetActive(completed);
			_uncompleted.SetActive(!completed);
		}

		public void SetReward(Reward reward)
		{
			_reward = reward;
			_received = false;
			UpdateUI();
		}

		private void UpdateUI()
		{
			if (_reward == null)
			{
				return;
			}
			
			switch (_reward.RewardClass)
			{
				case Reward.RewardType.Gold:
					_amount.text = "x" + _reward.Gold;
					_rewardIcon.sprite = _controller.GoldIcon;
					break;
				case Reward.RewardType.Diamonds:
					_amount.text = "x" + _reward.Diamonds;
					_rewardIcon.sprite = _controller.DiamondsIcon;
					break;
				// Any other reward type is drawn as gold, using the Gold amount and gold icon.
				default:
					_amount.text = "x" + _reward.Gold;
					_rewardIcon.sprite = _controller.GoldIcon;
					break;
			}
			
		}

		protected override void GetReward(bool isShowned)
		{
			if(_received)
			{
				return;
			}
			
			// Grants the reward, notifies listeners, counts the ad and refreshes the controller,
			// then fades as completed; that fade sets _received, which blocks any later callback.
			if (isShowned && _reward != null)
			{
				_reward?.Recieve();
				_controller.RewardReceived.Invoke(_reward);
				ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched++;
				_controller.AdsReward.RegisterRewardRecieved();
				_controller.UpdateUI();
				Fade(true);
			}
		}

	}
}
