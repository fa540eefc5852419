/*
 * Wires a hidden serialized button so that its click clears the owning core's screen stack; the
 * button must be assigned before Init.
 */
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UICore
{
    public class UIResetStackTransition : ScreenLogicExtension
    {
        [SerializeField, HideInInspector] private Button _button;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _button.onClick.AddListener(Core.ResetStack);
        }
    }
}
