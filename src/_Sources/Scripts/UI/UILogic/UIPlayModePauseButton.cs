/*
 * Wires a transition button to open its destination screen and skips the transition when that
 * screen is already active, so repeated taps do nothing.
 */
using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic
{
	public class UIPlayModePauseButton : ScreenLogicExtension {
        [SerializeField] private UITransitionEntry _transition;
		public override void Init(UIScreen screen) {
            base.Init(screen);
            _transition.Button.onClick.AddListener(GO);
        }

        void GO() {
            if (_transition.DestinationScreen.Active) {
                return;
            }

            _transition.GO();
        }
    }
}
