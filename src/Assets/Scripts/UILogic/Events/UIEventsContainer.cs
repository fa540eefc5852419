/*
 * Shows one day task as a row with its name, description, reward amount and icon, progress and a
 * collect button. Init stores the controller and task once, and SetData swaps in another task and
 * redraws. The collect button makes the task ReceiveReward and then redraws. Sprites and the
 * completed-task text come from the UIEventsController.
 */
using Synovik.Meta.Tasks.DayTasks;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Events
{
    public class UIEventsContainer : UIContainer
    {
        [SerializeField] private Text _name;

        [SerializeField] private Text _description;

        [SerializeField] private Text _reward;

        [SerializeField] private Slider _progressSlider;

        [SerializeField] private Text _progressText;

        [SerializeField] private Button _collectReward;

        [SerializeField] private Image _rewardType;

        private UIEventsController _controller;

        private DayTask _dayTask;

        private DayTaskInfo _info => _dayTask.DayTaskData;

        public void Init(UIEventsController controller, DayTask dayTask)
        {
            Init();

            _controller = controller;
            SetData(dayTask);

            // The listener is added here and not in SetData, so swapping tasks through SetData
            // keeps a single CollectReward handler.
            _collectReward.onClick.AddListener(CollectReward);
        }

        public void SetData(DayTask dayTask)
        {
            _dayTask = dayTask;
        
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            _name.text = _info.Name;
            _description.text = _info.Description;

            // Skin prizes show no number. Gold uses the gold sprite and Skin is replaced just
            // below; any other prize type falls back to the diamonds sprite.
            _reward.text = _dayTask.DayTaskData.PrizeCurrency != Synovik.Meta.Tasks.TaskInfo.PrizeType.Skin ? _dayTask.Reward.ToString() : "";
            _rewardType.sprite = _dayTask.DayTaskData.PrizeCurrency == Synovik.Meta.Tasks.TaskInfo.PrizeType.Gold ? _controller.Gold : _controller.Diamonds;
            if (_dayTask.DayTaskData.PrizeCurrency == Synovik.Meta.Tasks.TaskInfo.PrizeType.Skin)
            {
                _rewardType.sprite = _controller.Skin;
            }

            _collectReward.gameObject.SetActive(_dayTask.IsHasReward);
            // The reward icon and progress show only while CurrentLevel is below MaxLevel. At max
            // level the reward text is replaced by the completed text.
            _rewardType.gameObject.SetActive(_dayTask.MaxLevel > _dayTask.CurrentLevel);

            if (_dayTask.MaxLevel > _dayTask.CurrentLevel)
            {
                _progressSlider.gameObject.SetActive(true);
                // The float cast makes the division fractional when the counts are integers, so 3
                // of 4 gives 0.75.
                _progressSlider.value = (float) _dayTask.TaskProgress / _dayTask.Target;
                _progressText.text = string.Format("{0}/{1}", _dayTask.TaskProgress, _dayTask.Target);
            }
            else
            {
                _progressSlider.gameObject.SetActive(false);
                _reward.text = _controller.CompletedText;
            }
        }

        private void CollectReward()
        {
            _dayTask.ReceiveReward();
            UpdateUI();
        }
    }
}
