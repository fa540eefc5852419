/*
 * Adds rewards into gold and diamond totals and shows one of three containers for them: gold only,
 * diamonds only or mixed. Every RegisterReward overload funnels into the int one, which adds to
 * the totals and calls ShowSelf. Hide clears the totals for the next time the screen is shown.
 */
using System;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;
using UnityEngine.Events;

namespace UILogic.UIReward
{
	[Serializable]
	public class RewardRewardEvent : UnityEvent<Reward>
	{
	}

	[Serializable]
	public class RewardPairEvent : UnityEvent<RewardPair>
	{
	}

	public struct RewardPair
	{
		public int gold;
		public int diamonds;

		public RewardPair(int gold, int diamonds)
		{
			this.gold = gold;
			this.diamonds = diamonds;
		}
	}
	
	public class UIRewardController : ScreenLogicExtension
	{
		[SerializeField] private UIRewardContainer _goldContainer;
		[SerializeField] private UIRewardContainer _diamondsContainer;
		[SerializeField] private UIRewardContainer _mixedContainer;
		private int _gold;
		private int _diamonds;

		public int Gold => _gold;

		public int Diamonds => _diamonds;

		public override void Init(UIScreen screen)
		{
			base.Init(screen);
			_goldContainer.Init(this);
			_diamondsContainer.Init(this);
			_mixedContainer.Init(this);
		}

		public void RegisterReward(Reward reward)
		{
			// A null reward is logged and adds nothing, and the screen is not shown.
			if (reward == null)
			{
				DebugMsg("Reward is <color=red>NULL</color>");
				return;
			}

			RegisterReward(reward.Gold, reward.Diamonds);
		}

		public void RegisterReward(int gold, int diamonds)
		{
			_gold += gold;
			_diamonds += diamonds;

			ShowSelf();
		}
		
		public void RegisterReward(RewardPair reward)
		{
			RegisterReward(reward.gold, reward.diamonds);
		}

		public override void Show()
		{
			// With both totals at zero the screen stack is reset, and the code below then leaves
			// every container hidden.
			if (_gold == 0 && _diamonds == 0)
			{
				Core.ResetStack();
			}

			_goldContainer.Hide();
			_diamondsContainer.Hide();
			_mixedContainer.Hide();

			// For example, 100 gold and 0 diamonds shows the gold container, while 100 gold and 5
			// diamonds shows the mixed one.
			if (_gold != 0 && _diamonds != 0)
			{
				_mixedContainer.Show();
			}
			else if (_gold != 0)
			{
				_goldContainer.Show();
			}
			else if (_diamonds != 0)
			{
				_diamondsContainer.Show();
			}
		}

		public override void Hide()
		{
			_gold = 0;
			_diamonds = 0;
		}
	}
}
