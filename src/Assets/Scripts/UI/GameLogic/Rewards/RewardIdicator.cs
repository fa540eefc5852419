/*
 * Collects end-of-run results and draws them in UpdateUI: gold and diamonds are added up through
 * RegisterReward, and the score is set through RegisterScore. The next button clears the totals,
 * may show a rewarded ad and resets the screen stack. DoubleUp pays the totals to the player a
 * second time.
 */
using Synovik.Core;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Rewards
{
	public class RewardIdicator : ScreenLogicExtension
	{
		[SerializeField] private RewardIndicatorEntry _gold;
		[SerializeField] private RewardIndicatorEntry _diamonds;
		[SerializeField] private RewardIndicatorEntry _score;
		[SerializeField] private HighScoreIndicator _hs;
		[SerializeField] private TextMeshProUGUI _goldText;
		[SerializeField] private Button _next;
		[SerializeField] private Button _doubleUp;
		private int _goldReward;
		private int _diamondsReward;
		private int _scoreValue;
		private bool _isRecord;

		public int ScoreValue => _scoreValue;

		public override void Show()
		{
			_doubleUp.gameObject.SetActive(true);
		}

		public override void Init(UIScreen screen)
		{
			base.Init(screen);

			_next.onClick.AddListener(Exit);
		}

		public void RegisterReward(int gold, int diamonds)
		{
			_goldReward += gold;
			_diamondsReward += diamonds;
		}

		public void RegisterScore(int score, bool isRecord)
		{
			_scoreValue = score;
			_isRecord = isRecord;
		}

		public void RegisterReward(Reward reward)
		{
			RegisterReward(reward.Gold, reward.Diamonds);
		}

		public override void UpdateUI()
		{
			base.UpdateUI();

			_score.Text.text = "" + _scoreValue;
			_score.Go.SetActive(_scoreValue > 0);
			// A record first opens the high score screen and clears the flag, so the next UpdateUI
			// draws the currency entries.
			if (_isRecord)
			{
				_isRecord = false;
				_hs.Parent.ShowSelf();
			}
			else if (_goldReward > 0 || _diamondsReward > 0)
			{
				_gold.Text.text = ("x " + _goldReward);
				_goldText.text = ("x " + _goldReward);
				// The diamonds entry shows when any diamonds were earned; otherwise the gold entry
				// shows.
				_diamonds.Go.SetActive(_diamondsReward > 0);
				_gold.Go.SetActive(_diamondsReward <= 0);
				_diamonds.Text.text = ("x " + _diamondsReward);
			}
			else
			{
				// With nothing to show, the score is dropped and the screen stack is reset.
				_scoreValue = 0;
				Core.ResetStack();
			}
		}

		private void Exit()
		{
			_goldReward = 0;
			_diamondsReward = 0;
			_scoreValue = 0;

			if (GameManager.ShouldShowAd)
			{
				Advertisements.Instance.ShowRewardedVideo(OnAdWatched);
			}
			
			Core.ResetStack();
		}

		public void DoubleUp()
		{
			_doubleUp.gameObject.SetActive(false);
			// Pays the current totals again, then doubles them for display; for example, 50 gold
			// adds 50 more to the player and shows x 100.
			ManagerSingleton<PlayerDataManager>.Instance.Gold += _goldReward;
			ManagerSingleton<PlayerDataManager>.Instance.Diamonds += _diamondsReward;
			
			_goldReward += _goldReward;
			_diamondsReward += _diamondsReward;
			UpdateUI();
		}

		private static void OnAdWatched(bool isShown)
		{
			if (isShown && ManagerSingleton<StatisticsDataManager>.IsInstantiated)
			{
				ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched++;
			}
		}
	}
}
