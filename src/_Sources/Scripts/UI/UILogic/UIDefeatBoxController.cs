/*
 * Runs the defeat box shown when the player dies. It lists the restart cost against the player's
 * diamonds, enables the paid and ad restart buttons from GameManager's flags, and runs a countdown
 * slider that exits the run when it empties. Restarting stops the slider and resets the UI stack.
 * Exit registers a reward through a reward caller found on demand, stops the game, and resets both
 * this screen's stack and the main screen's stack.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UIC;
using Synovik.Core;

namespace Synovik.UI.UILogic
{
	public class UIDefeatBoxController : ScreenLogicExtension
	{

        [SerializeField] private Text _cost;
        [SerializeField] private Text _total;

        [SerializeField] private Button _restart;
        [SerializeField] private Button _adRestart;
        [SerializeField] private Button _exit;
        [SerializeField] private Slider _waitSlider;

        [SerializeField] private float _time;
        [SerializeField] private int _steps;
        [SerializeField] private UIScreen _main;

        [SerializeField] private UIPMRewardCaller _rewardCaller;
        public UIPMRewardCaller RewardCaller
        {
            get
            {
                // Looks up the caller lazily: first a sibling extension on the parent screen, then
                // any instance in the scene, and logs a message if neither exists.
                if(_rewardCaller == null)_rewardCaller = Parent.GetExtension<UIPMRewardCaller>();
                if (_rewardCaller == null) _rewardCaller = FindObjectOfType<UIPMRewardCaller>();
                if (_rewardCaller == null) DebugMsg($"<color=red>NULL REWARD CALLER</color>");
                return _rewardCaller;
            }
            set => _rewardCaller = value;
        }

        [SerializeField] private GameObject _kostyl;
        private float _currentTime = 0;
        private Coroutine _sliderCoroutine;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            GameManager.PlayerDied += OnPlayerCharacterOnDied;
            _restart.onClick.AddListener(Restart);
            _exit.onClick.AddListener(Exit);
        }
        

		private void OnPlayerCharacterOnDied()
		{
            // When _kostyl is missing or inactive, the defeat screen is shown. Otherwise the game
            // is stopped at once and the stack is reset without showing it.
            if(_kostyl == null)
            {
                Parent.ShowSelf();
                return;
            }
            if (!_kostyl.activeSelf)
            {
                Parent.ShowSelf();
                return;
            }
            GameManager.StopGame();
            Core.ResetStack();
        }

        /// <summary>
        /// The countdown starts afresh each time the object is enabled, with elapsed time back at
        /// 0.
        /// </summary>
        private void OnEnable() {
            StartSlider();
        }

        public override void Hide() {
            base.Hide();
            StopSlider();
            
        }

        public void StopSlider() {
            if (_sliderCoroutine != null) StopCoroutine(_sliderCoroutine);
        }
        public void StartSlider() {
            _waitSlider.value = 0;
            _currentTime = 0;
            _sliderCoroutine = StartCoroutine(WaitSliderCoroutine());
        }
        
        public override void UpdateUI()
        {
            base.UpdateUI();
            _cost.text = global::UILogic.UICurrencyPanel.Shorten(GameManager.RestartCost);
            _total.text = global::UILogic.UICurrencyPanel.Shorten(Meta.Data.ManagerSingleton< Meta.Data.PlayerDataManager>.Instance.Diamonds);
            _restart.interactable = GameManager.CanRestart;
            _adRestart.interactable = GameManager.CanRestartForAd;
        }


        public void WaitSlider()
        {
            if (_currentTime >= _time) {
                Exit();
                CancelInvoke("WaitSlider");
            }

            _waitSlider.value = 1 - _currentTime / _time;
            _currentTime += _time / _steps;
            
        }
        IEnumerator WaitSliderCoroutine() {
            // Each step adds _time/_steps to the elapsed time and waits that long in unscaled
            // time. For example, _time 10 and _steps 5 give 2 s steps with slider values 1, 0.8,
            // 0.6, 0.4, 0.2, and Exit follows after the last wait.
            while (_currentTime < _time) {

                _waitSlider.value = 1 - _currentTime / _time;
                _currentTime += _time / _steps;
                yield return new WaitForSecondsRealtime(_time / _steps);
            }
            Exit();
        }

        void Restart() {
            // The paid restart is ignored unless GameManager allows it; RestartAd, which is
            // reached after a watched ad, does not check this flag.
            if (GameManager.CanRestart) {
                GameManager.RestartRun(false);
                StopSlider();
                Core.ResetStack();
            }
        }

        public void RestartAd() {
            GameManager.RestartRun(true);
            StopSlider();
            Core.ResetStack();
        }
        void Exit()
		{
            if (RewardCaller != null)
            {
                RewardCaller.RegisterReward();
            }
            GameManager.StopGame();
            Core.ResetStack();
            // Resets the main screen's stack as well as this screen's own stack.
            _main.Core.ResetStack();
		}
    }
}
