/*
 * Ad button on the defeat box. The countdown stops while the ad is shown. A watched ad is counted
 * in statistics and restarts the run; otherwise the countdown starts again from full.
 */
using Assets.Scripts.PG.Services.Adverb;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.UI.UILogic {
	public class UIRebornForAdButton : RewardAdverbButton {
		[SerializeField] private UIDefeatBoxController _controller;

		protected override void GetReward(bool isShowned)
		{
			if (isShowned) {
				ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched++;
				_controller.RestartAd();
			}
			else {
				_controller.StartSlider();
			}
				
		}

		public override void ShowAd()
		{
			base.ShowAd();
			_controller.StopSlider();
		}

	}
}
