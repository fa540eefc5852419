/*
 * Draws one day cell of the daily reward calendar and handles collecting its reward. Its state
 * comes from the shop's daily reward data, reached through the controller. Past days and already
 * received days are drawn faded. The current day, while its reward is still pending, gets the
 * today sprite and text instead. Fade and UnFade are virtual so that subclasses can restyle the
 * cell. The Init overload that takes a controller and an id must run before UpdateUI or any click.
 */
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.DailyReward
{
    public class DayliRewardContainer : UIContainer
    {
        [Header("General Setup")] [SerializeField]
        protected GameObject _completed;

        [SerializeField] private GameObject _fade;

        protected GameObject __fade => _fade;

        [SerializeField] private Button _collect;
        [SerializeField] private Image _collectImage;
        [SerializeField] private TextMeshProUGUI _day;
        [SerializeField] protected int _id;

        protected DailyRewardController Controller;

        protected virtual Sprite TodayBtn => Controller.TodayBtn;

        protected virtual Sprite RegularBtn => Controller.RegularBtn;
        
        /// <summary>
        /// A day counts as received once the last received day index reaches it. For example, with
        /// a last received day of 2, cells 0 to 2 are completed.
        /// </summary>
        protected bool Completed =>
            Controller.Shop.DailyRewards.LastRecievedDay >= _id;


        public override void Init()
        {
            base.Init();
            _collect.onClick.AddListener(CollectReward);
        }

        public void Init(DailyRewardController controller, int id)
        {
            Controller = controller;
            _id = id;
            Init();
        }
        public override void UpdateUI()
        {
            base.UpdateUI();
            // Past days always fade. Current and future days go through UnFade, which still fades
            // the cell unless it is today's unclaimed reward.
            if (_id < Controller.Shop.DailyRewards.CurrentDay)
            {
                Fade();
            }
            else
            {
                UnFade();
            }
        }

        protected virtual void Fade()
        {
            _completed.gameObject.SetActive(Completed);
            _fade.gameObject.SetActive(Completed);
            _collectImage.sprite = RegularBtn;
            // Day labels are one-based, so id 0 shows the day text followed by 1.
            _day.text = $"{Controller.DayText.CurrentText} {_id + 1}";
        }

        protected virtual void UnFade()
        {
            if (Completed)
            {
                Fade();
                return;
            }

            if (Controller.Shop.DailyRewards.CurrentDay == _id && Controller.Shop.DailyRewards.HasReward)
            {
                _fade.gameObject.SetActive(false);
                _collectImage.sprite = Controller.TodayBtn;
                _completed.gameObject.SetActive(Completed);
                _day.text = Controller.TodayText.CurrentText;
            }
            else
            {
                Fade();
            }
        }

        public void CollectReward()
        {
            // Only today's cell can be collected, and clicks on any other day do nothing.
            if (Controller.Shop.DailyRewards.CurrentDay != _id)
            {
                return;
            }
            if (!Controller.Shop.DailyRewards.HasReward)
            {
                Fade();
                return;
            }
            // This covers a rewards list shorter than the calendar, or an empty slot. In that case
            // the cell is faded and a message is logged instead of throwing.
            if (Controller.Shop.DailyRewards.DailyRewardsList.Count <= _id
                || Controller.Shop.DailyRewards.DailyRewardsList[_id] == null)
            {
                Fade();
                Debug.Log($"Daily reward with id:{_id} is <color=red>NULL</color>");
                return;
            }
            // The steps run in order: the reward is granted, listeners get the reward, and the
            // receipt is registered before the cell is redrawn faded.
            Controller.Shop.DailyRewards.DailyRewardsList[_id].Recieve();
            Controller.RewardReceived.Invoke(Controller.Shop.DailyRewards.DailyRewardsList[_id]);
            Controller.Shop.DailyRewards.RegisterRewardRecieve();
            Fade();
        }
    }
}
