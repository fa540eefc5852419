/*
 * Drives the free ad-reward screen: each UIFreeRewardBox shows one reward from the shop's
 * AdReward, with the current reward level unfaded and the others faded. While the screen is shown,
 * a repeating invoke refreshes the countdown text every 0.65 seconds, and Hide cancels it. Boxes
 * read the sprites, colours and reward event exposed here.
 */
using TMPro;
using UILogic.UIReward;
using UIC;
using UnityEngine;

namespace UILogic.FreeReward
{
    public class UIFreeRewardController : ScreenLogicExtension
    {
        [SerializeField] private UIFreeRewardBox[] _boxes;

        [SerializeField] private Synovik.Meta.Economics.Shop _shop;

        [SerializeField] private Sprite _fadenButton;

        [SerializeField] private Sprite _unFadenButton;

        [SerializeField] private Color _iconFaden;

        [SerializeField] private Color _iconUnFaden;

        [SerializeField] private Sprite _goldIcon;

        [SerializeField] private Sprite _diamondsIcon;

        [Header("Timer")]
        [SerializeField]
        private TextMeshProUGUI _timerText;

        [SerializeField] private PG.LanguageSystem.LanguageData _translations;

        [Header("Events")]
        [SerializeField]
        private RewardRewardEvent _rewardReceived;

        public Sprite FadenButton => _fadenButton;

        public Sprite UnFadenButton => _unFadenButton;

        public Color IconFaden => _iconFaden;

        public Color IconUnFaden => _iconUnFaden;

        public Sprite GoldIcon => _goldIcon;

        public Sprite DiamondsIcon => _diamondsIcon;

        public Synovik.Meta.Economics.AdReward AdsReward => _shop.AdReward;

        public RewardRewardEvent RewardReceived => _rewardReceived;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            foreach (var box in _boxes)
            {
                box.Init(this);
            }

            if (_shop == null)
            {
                // Falls back to a Shop found in the loaded scene when none was assigned in the
                // inspector.
                _shop = FindObjectOfType<Synovik.Meta.Economics.Shop>();
            }

            if (_shop == null)
            {
                DebugMsg("SHOP IS NULL");
            }
        }

        public override void Show()
        {
            base.Show();
            InvokeRepeating(nameof(UpdateTime), 0f, 0.65f);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            _shop.AdReward.UpdateTimer();
            // Only as many boxes as both arrays allow get a reward; any extra boxes keep their
            // previous state.
            for (int i = 0; (i < _boxes.Length) && (i < _shop.AdReward.Rewards.Length); i++)
            {
                _boxes[i].SetReward(_shop.AdReward.Rewards[i]);
                if (_shop.AdReward.CurrentRewardLevel == i)
                {
                    _boxes[i].UnFade();
                }
                else
                {
                    // Passes true for levels already passed, or for every box when
                    // CurrentRewardLevel is negative. With level 2, boxes 0-1 get true, box 2 is
                    // unfaded and boxes 3 and up get false.
                    _boxes[i].Fade(_shop.AdReward.CurrentRewardLevel > i || _shop.AdReward.CurrentRewardLevel < 0);
                }
            }
        }

        public override void Hide()
        {
            CancelInvoke(nameof(UpdateTime));
            base.Hide();
        }

        private void UpdateTime()
        {
            // TimeRemain is taken as seconds. The hh part is the TimeSpan hours component, so
            // whole days are not shown.
            _timerText.text = _translations.CurrentText + " " +
                              System.TimeSpan.FromSeconds(_shop.AdReward.TimeRemain).ToString(@"hh\:mm\:ss");
        }
    }
}
