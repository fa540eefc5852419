/*
 * Pause screen logic: showing the screen pauses the game, and hiding it resumes play. The exit
 * button ends the run instead. It registers the reward, stops the game, shows the main screen and
 * resets the screen stack. The isEixt flag keeps a hide on that exit path from resuming a game
 * that has been stopped.
 */
using Synovik.Core;
using Synovik.UI.UILogic;
using UIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UILogic
{
    public class UIPlayModePauseNav : ScreenLogicExtension
    {
        [SerializeField] private Button _exit;
        [SerializeField] private UIScreen _mainScreen;
        [SerializeField] private UIPMRewardCaller _rewardCaller;

        public UIPMRewardCaller RewardCaller
        {
            // Resolved on first read: the parent screen's extension is tried first, then a scene
            // search. The result is cached, and if nothing is found, null is logged and returned.
            get
            {
                if (_rewardCaller == null)
                {
                    _rewardCaller = Parent.GetExtension<UIPMRewardCaller>();
                }

                if (_rewardCaller == null)
                {
                    _rewardCaller = FindObjectOfType<UIPMRewardCaller>();
                }

                if (_rewardCaller == null)
                {
                    DebugMsg("<color=red>NULL REWARD CALLER</color>");
                }

                return _rewardCaller;
            }
            set => _rewardCaller = value;
        }

        private bool isEixt = false;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _exit.onClick.AddListener(Exit);
        }

        private void Exit()
        {
            RewardCaller.RegisterReward();
            GameManager.StopGame();
            // Set before the main screen is shown and the stack is reset, because Hide can run
            // during those calls and would otherwise resume the game.
            isEixt = true;
            _mainScreen.ShowSelf();
            Core.ResetStack();
        }

        public override void Show()
        {
            // Each show clears the flag, so a later ordinary close resumes play.
            isEixt = false;
            GameManager.PauseGame();
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
            if (!isEixt)
                GameManager.ContinueGame();
        }
    }
}
