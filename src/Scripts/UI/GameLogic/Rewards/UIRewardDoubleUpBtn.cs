/*
 * Double-up ad button for the results screen. A click disables the linked blocker button until the
 * ad callback arrives. A shown ad calls DoubleUp on the RewardIdicator, which is looked up in the
 * scene if it is not assigned, and then counts the ad.
 */
using Assets.Scripts.PG.Services.Adverb;
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Rewards
{
	public class UIRewardDoubleUpBtn : RewardAdverbButton
	{
		[SerializeField] private RewardIdicator _controller;
		[SerializeField] private Button _blockedByAd;

		private void Awake()
		{
			Btn.onClick.AddListener(Block);
		}

		protected override void GetReward(bool isShowned)
		{
			base.GetReward(isShowned);
			_blockedByAd.interactable = true;
			
			if (isShowned)
			{
				if (_controller == null)
				{
					_controller = FindObjectOfType<RewardIdicator>();
				}
			
				if (_controller != null)
				{
					_controller.DoubleUp();
				}

				ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched++;
			}
		}

		private void Block()
		{
			_blockedByAd.interactable = false;
		}

		private void OnDisable()
		{
			_blockedByAd.interactable = true;
		}
	}
}
