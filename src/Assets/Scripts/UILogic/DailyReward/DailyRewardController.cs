/*
 * Drives the daily reward screen. It finds the shop whose daily reward state decides how each day
 * cell looks, and gives each cell its day index. It also shares the sprites, localized texts and
 * reward event that the cells read. Cells are refreshed only while a shop is available.
 */
using Synovik.Meta.Economics;
using DefaultNamespace.DailyReward;
using PG.LanguageSystem;
using UIC;
using UILogic.UIReward;
using UnityEngine;

namespace DefaultNamespace.DailyReward
{
    public class DailyRewardController : ScreenLogicExtension
    {
        [Header("General setup")] [SerializeField]
        private DayliRewardContainer[] _containers;

        [SerializeField] private Shop _shop;
        public Shop Shop => _shop;

        [SerializeField]
        private Sprite _todayBtn;

        public Sprite TodayBtn => _todayBtn;
        [SerializeField] private Sprite _regularBtn;
        public Sprite RegularBtn => _regularBtn;

        [SerializeField] private LanguageData _todayText;
        public LanguageData TodayText => _todayText;
        [SerializeField] private LanguageData _dayText;
        public LanguageData DayText => _dayText;
        
        [Header("Events")] [SerializeField]
        private RewardRewardEvent _rewardReceived;
        public RewardRewardEvent RewardReceived => _rewardReceived;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // When no shop is assigned in the inspector, the scene is searched for one. A missing
            // shop is only logged.
            if (_shop == null)
                _shop = FindObjectOfType<Shop>();
            if (_shop == null)
                DebugMsg("SHOP NULL");
            for (var a = 0; a < _containers.Length; a++)
            {
                // The array position becomes the cell's day index, so inspector order sets the day
                // order, starting at zero.
                _containers[a].Init(this, a);
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // Without a shop the cells have no state to read, so the refresh is skipped.
            if (_shop == null)
                return;
            foreach (var c in _containers)
            {
                c.UpdateUI();
            }
        }
    }
}
