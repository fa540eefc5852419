/*
 * Drives an event progress panel. While shown, it polls the tasks manager every half second to
 * fill a slider and a completed/total counter. Its collect button gives out the configured reward
 * once the current event allows it, marks the event completed and opens the reward indicator's
 * screen. Init must run before Show, because Init wires the button and resolves the indicator.
 */
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using UILogic.Rewards;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Events
{
    public class UIEventRewardController : ScreenLogicExtension
    {
        [SerializeField] private Slider _slider;

        [SerializeField] private Text _count;

        [SerializeField] private Button _collect;

        [SerializeField] private Reward _reward;

        [SerializeField] private RewardIdicator _rewardIdicator;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _collect.onClick.AddListener(Collect);
            if (_rewardIdicator == null)
            {
                _rewardIdicator = FindObjectOfType<RewardIdicator>();
            }
        }

        public override void Show()
        {
            base.Show();
            // The first refresh comes after 0.5 s and then every 0.5 s until Hide cancels it; the
            // owning screen also calls UpdateUI once on show.
            InvokeRepeating(nameof(UpdateUI), 0.5f, 0.5f);
        }

        public override void Hide()
        {
            CancelInvoke(nameof(UpdateUI));
            base.Hide();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // The float cast keeps the division fractional: 3 of 4 tasks gives 0.75 instead of
            // integer 0.
            _slider.value = (float) TasksDataManager.Instance.EventTasksCompleted / TasksDataManager.Instance.EventTasskTotal;
            _count.text = string.Format("{0}/{1}", TasksDataManager.Instance.EventTasksCompleted, TasksDataManager.Instance.EventTasskTotal);
        }

        private void Collect()
        {
            if (TasksDataManager.Instance.CanGetRewardForCurrentEvent)
            {
                _reward?.Recieve();
                TasksDataManager.Instance.SetCurrentEventAsCompleted();
                if (_reward != null)
                {
                    _rewardIdicator.RegisterReward(_reward);
                    _rewardIdicator.Core.ShowScreen(_rewardIdicator.Parent.Id);
                }
            }
        }
    }
}
