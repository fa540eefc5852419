/*
 * Shows one daily task with its name, a description holding the current target, the reward amount
 * and currency icon, the progress, and a collect button. The controller creates the card through
 * Init and refreshes it through SetData. Both paths end in UpdateUI, which derives every visible
 * element from the task. A task whose current level has reached its max level counts as finished
 * and is moved to the bottom of the list.
 */
using System;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.DayTasks;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UITaskContainer : UIContainer
    {

        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _reward;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Text _progressText;
        [SerializeField] private Button _collectReward;
        [SerializeField] private Image _rewardType;
        [SerializeField] private GameObject _completed;
        

        private UITasksController _controller;
        private DayTask _dayTask;
        /// <summary>
        /// Read from the task on every access, so _dayTask must be set first.
        /// </summary>
        private DayTaskInfo _info => _dayTask.DayTaskData;

        public void Init(UITasksController controller, DayTask dayTask)
        {
            Init();
            _controller = controller;
            SetData(dayTask);
            _collectReward.onClick.AddListener(CollectReward);
        }

        public void SetData(DayTask dayTask)
        {
            _dayTask = dayTask;
            // Finished tasks move to the end of the parent's children, so they sort below the
            // tasks still in progress.
            if (_dayTask.MaxLevel <= _dayTask.CurrentLevel)
            { 
                transform.SetAsLastSibling();
            }
            UpdateUI();
        }
        
        public override void UpdateUI()
        {
            base.UpdateUI();
            Debug.Log(_info.Name);
            _name.text = _info.Name;
            // Replaces the $n placeholder with the task's LastTarget.
            _description.text = _info.Description.Replace("$n", $"{_dayTask.LastTarget}");
            _reward.text = _dayTask.Reward.ToString();
            // Gold maps to the gold sprite and every other prize to diamonds; the Skin check below
            // then overrides that with the skin sprite.
            _rewardType.sprite = _dayTask.DayTaskData.PrizeCurrency == TaskInfo.PrizeType.Gold? _controller.Gold: _controller.Diamonds;
            if (_dayTask.DayTaskData.PrizeCurrency == TaskInfo.PrizeType.Skin)
            {
                _rewardType.sprite = _controller.Skin;
            }
            _collectReward.gameObject.SetActive(_dayTask.IsHasReward);
            // SetCompleted below sets this again from the same level check.
            _rewardType.gameObject.SetActive(_dayTask.MaxLevel > _dayTask.CurrentLevel);

            if (_dayTask.MaxLevel > _dayTask.CurrentLevel)
            {
                SetCompleted(false);
                _progressSlider.gameObject.SetActive(true);
                // The float cast keeps the fraction when both values are integers: 3 of 10 gives
                // 0.3, not 0.
                _progressSlider.value = (float)_dayTask.TaskProgress / _dayTask.Target;
                _progressText.text = $"{_dayTask.TaskProgress}/{_dayTask.Target}";
            }
            else
            {
                _progressSlider.gameObject.SetActive(false);
                SetCompleted(true);
            }
        }

        private void SetCompleted(bool completed)
        {
            _reward.gameObject.SetActive(!completed);
            _rewardType.gameObject.SetActive(!completed);
            _completed.gameObject.SetActive(completed);
        }

        private void CollectReward()
        {
            _dayTask.ReceiveReward();
            // Collecting may finish the task, so the finished check runs again before the refresh.
            if (_dayTask.MaxLevel <= _dayTask.CurrentLevel)
            { 
                transform.SetAsLastSibling();
            }
            UpdateUI();
        }
    }
}
