/*
 * Once Init has run, a click on the button calls the entry's GO, which shows the destination
 * screen through its ShowSelf.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIC
{
    [RequireComponent(typeof(Button))]
    public class UITransition : ScreenLogicExtension
    {
        [SerializeField]
        private UITransitionEntry _transition;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _transition.Button.onClick.AddListener(_transition.GO);
        }
    }
}
