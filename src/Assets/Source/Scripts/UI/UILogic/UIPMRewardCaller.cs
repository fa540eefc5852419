/*
 * Caches the player's rating at init, then RegisterReward hands the run's coins, diamonds and
 * score to the reward indicator and shows its parent screen.
 */
using static Synovik.Core.GameManager;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic
{
    public class UIPMRewardCaller : ScreenLogicExtension
    {
        [SerializeField] private global::UILogic.Rewards.RewardIdicator _indicator;
        private int _prevScore;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _prevScore = ManagerSingleton<PlayerDataManager>.Instance.Rating;
        }

        public void RegisterReward()
        {
            if (_indicator == null) return;

            _indicator.RegisterReward(GameStatistics.CoinsPicked, GameStatistics.DiamondsPicked);
            // Strictly greater only: cached 120, score 150 flags a new best and raises the cache
            // to 150.
            _indicator.RegisterScore(GameStatistics.Score, _prevScore < GameStatistics.Score);
            if (GameStatistics.Score > _prevScore) _prevScore = GameStatistics.Score;
            _indicator.Parent.ShowSelf();
        }
    }
}
