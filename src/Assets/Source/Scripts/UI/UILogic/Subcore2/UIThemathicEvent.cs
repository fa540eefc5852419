/*
 * Opens screen index 1 once, shortly after this screen shows, guarded by the EventShown flag kept
 * on UIDataManager.
 */
using Synovik.Meta.Data;
using UIC;

namespace Synovik.UI.UILogic.Subcore2
{
    public class UIThemathicEvent : ScreenLogicExtension
    {
        public override void Show()
        {
            base.Show();
            if (!ManagerSingleton<UIDataManager>.Instance.EventShown) Invoke(nameof(ShowEvent), 0.1f);
        }

        /// <summary>
        /// Sets the flag before switching screens, so later shows skip the delayed call.
        /// </summary>
        private void ShowEvent()
        {
            ManagerSingleton<UIDataManager>.Instance.EventShown = true;
            Core.ShowScreen(1);
        }
    }
}
