/*
 * Wires the start button to begin a run. It resets the booster panel if one is assigned, and shows
 * either the play mode screen or the tutorial screen. It then starts the game.
 */
using Synovik.Core;
using Synovik.Meta.Data;
using Synovik.Meta.Tasks;
using Synovik.UI.UILogic;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIGameStarter : ScreenLogicExtension
    {
        [SerializeField] private Button _startButton;
        [SerializeField] private UIC.UIScreen _playmode;
        [SerializeField] private UIC.UIScreen _tutorial;
        [SerializeField] private UIPlaymodeBoosterPanel _playmodeBooster;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _startButton.onClick.AddListener(StartGame);
        }

        private void StartGame()
        {
            if (_playmodeBooster != null)
            {
                _playmodeBooster.NewGame();
            }

            // The tutorial is skipped once it has been passed or when the world generator ignores
            // it. Otherwise the tutorial screen is shown instead of the play mode screen.
            if (ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed || GameManager.WorldGenerator.IgnoreTutorial)
            {
                _playmode.ShowSelf();
            }
            else {
                _tutorial.ShowSelf();
            }

            GameManager.StartGame();
        }
    }
}
