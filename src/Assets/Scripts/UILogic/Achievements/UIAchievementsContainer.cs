/*
 * Shows one achievement as a list row with its name, description, reward amount, currency icon,
 * progress bar and collect button. The controller creates the row and passes itself and the
 * achievement to Init, and later calls SetData to rebind the row. Both paths end in UpdateUI,
 * which redraws everything from the bound achievement. Collecting asks the achievement to hand out
 * its reward and then redraws. A row whose achievement has reached its maximum level is moved to
 * the end of its siblings, so finished items sink below unfinished ones.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.Achievements;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIAchievementsContainer : UIContainer
    {
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _reward;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Text _progressText;
        [SerializeField] private Button _collectReward;
        [SerializeField] private Image _rewardType;
        [SerializeField] private GameObject _completed;

        private UIAchievementsController _controller;
        private Achievement _achievement;
        /// <summary>
        /// Evaluated on each read, so it always follows the achievement that is bound at that
        /// moment.
        /// </summary>
        private AchievementInfo _info => _achievement.AchievementData;

        public void Init(UIAchievementsController controller, Achievement achievement)
        {
            Init();
            _controller = controller;
            SetData(achievement);
            _collectReward.onClick.AddListener(CollectReward);
        }

        public void SetData(Achievement achievement)
        {
            _achievement = achievement;
            if (_achievement.MaxLevel <= _achievement.CurrentLevel)
            {
                transform.SetAsLastSibling();
            }
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            if (_achievement == null)
            {
                _name.text = "<color=red>NULL ACHIEVEMENT</color>";
                return;
            }

            _name.text = _info.Name;
            // The $n placeholder is filled with the last target. For example, "Reach $n points"
            // with LastTarget 500 becomes "Reach 500 points".
            _description.text = _info.Description.Replace("$n", $"{_achievement.LastTarget}");
            _reward.text = _achievement.Reward.ToString();
            // Gold picks the gold icon and any other currency picks the diamond icon. The Skin
            // check below then overrides this default.
            _rewardType.sprite = _achievement.AchievementData.PrizeCurrency == TaskInfo.PrizeType.Gold
                ? _controller.Gold
                : _controller.Diamonds;

            if (_achievement.AchievementData.PrizeCurrency == TaskInfo.PrizeType.Skin)
            {
                _rewardType.sprite = _controller.Skin;
            }

            _collectReward.gameObject.SetActive(_achievement.IsHasReward);
            _rewardType.gameObject.SetActive(_achievement.MaxLevel > _achievement.CurrentLevel);

            if (_achievement.MaxLevel > _achievement.CurrentLevel)

            {
                SetCompleted(false);
                _progressSlider.gameObject.SetActive(true);
                // The cast to float comes before the division, so progress 3 of target 10 gives
                // 0.3 and not the integer 0.
                _progressSlider.value = (float) _achievement.TaskProgress / _achievement.Target;
                _progressText.text = $"{_achievement.TaskProgress}/{_achievement.Target}";
            }
            else
            {
                _progressSlider.gameObject.SetActive(false);
                SetCompleted(true);
            }
        }

        /// <summary>
        /// A completed row hides the reward amount and icon and shows the completed marker instead.
        /// </summary>
        private void SetCompleted(bool completed)
        {
            _reward.gameObject.SetActive(!completed);
            _rewardType.gameObject.SetActive(!completed);
            _completed.gameObject.SetActive(completed);
        }

        private void CollectReward()
        {
            _achievement.ReceiveReward();
            // The level is read after ReceiveReward, so a row that reaches its maximum level
            // through this collection moves to the end.
            if (_achievement.MaxLevel <= _achievement.CurrentLevel)
            {
                transform.SetAsLastSibling();
            }
            UpdateUI();
        }
    }
}
