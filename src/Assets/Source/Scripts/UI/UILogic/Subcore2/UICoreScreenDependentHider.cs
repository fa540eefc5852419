/*
 * Sends its own screen's core back to a default screen whenever a watched core opens one of two
 * inspector-chosen screen indices. Init subscribes to the watched core's OnShowScreen; if no core
 * is assigned, it logs a message and never subscribes.
 */
using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic.Subcore2
{
    public class UICoreScreenDependentHider : ScreenLogicExtension
    {
        [SerializeField] private UIC.UICore _parentCore;
        [SerializeField] private int _interceptableScreen = 6;
        [SerializeField] private int _interceptableScreen1 = 12;
        [SerializeField] private int _defaultScreen;
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            if (_parentCore == null)
            {
                DebugMsg($"<color=red>PARENT IS NULL</color>");
                return;
            }
            _parentCore.OnShowScreen.AddListener(Disabler);
        }
        
        private void Disabler(int screen)
        {
            if (_interceptableScreen == screen || _interceptableScreen1 == screen)
            {
                // Redirects only while the owning screen is active or its object is enabled.
                if (Parent.Active || Parent.gameObject.activeSelf) Parent.Core.ShowScreen(_defaultScreen);
            }
        }
    }
}
