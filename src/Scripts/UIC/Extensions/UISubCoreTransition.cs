/*
 * Wires a button so that clicking it shows a destination screen on a separate sub-core. Depending
 * on the configured transition type, it then hides this screen's own core, calls Back on it, or
 * leaves it as it is.
 */
using UnityEngine;

namespace UIC
{
    public class UISubCoreTransition : ScreenLogicExtension
    {
        [SerializeField]
        private UICore _subCore;
        
        [SerializeField]
        private UITransitionEntry _transition;
        
        [SerializeField]
        private TransitionType _transitionType = TransitionType.Nothing;

        public enum TransitionType
        {
            Hide = 0,
            Back = 1,
            Nothing = 2
        }

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _transition.Button.onClick.AddListener(Go);
        }

        private void Go()
        {
            switch (_transitionType)
            {
                // Every case shows the destination first, so the sub-core screen opens before the
                // owning core is hidden or moved back; any other value acts like Nothing.
                case TransitionType.Nothing:
                    _subCore.ShowScreen(_transition.Destination);
                    break;
                case TransitionType.Hide:
                    _subCore.ShowScreen(_transition.Destination);
                    Core.Hide();
                    break;
                case TransitionType.Back:
                    _subCore.ShowScreen(_transition.Destination);
                    Core.Back();
                    break;
                default:
                    _subCore.ShowScreen(_transition.Destination);
                    break;
            }
        }
    }
}
