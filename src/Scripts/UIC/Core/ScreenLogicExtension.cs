/*
 * Base for components that add behaviour to a UIScreen. Init stores the parent screen, and Core,
 * OnShow, OnHide and ShowSelf forward to it, so they depend on Init having run. Show redraws
 * through UpdateUI, which subclasses override.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UIC
{
    public class ScreenLogicExtension : MonoBehaviour
    {
        [HideInInspector] public UIScreen Parent;

        public UICore Core => Parent.Core;

        public UnityEvent OnShow => Parent.OnShow;

        public UnityEvent OnHide => Parent.OnHide;

        public virtual void UpdateUI()
        {
        }

        public virtual void Init(UIScreen screen)
        {
            Parent = screen;
        }

        public virtual void Show()
        {
            UpdateUI();
        }

        public virtual void Hide()
        {
        }

        public void ShowSelf()
        {
            if (Parent != null)
                Parent.ShowSelf();
        }

        /// <summary>
        /// Logs the type and parent name with rich-text colours. The second overload chooses which
        /// object is highlighted when the log entry is selected.
        /// </summary>
        public virtual void DebugMsg(string message)
        {
            Debug.Log(string.Format("<color=teal>{0}</color> at <color=darkblue>{1}</color>: {2}",
                GetType(), Parent == null ? "NO PARENT" : Parent.name, message), this);
        }

        public virtual void DebugMsg(string message, GameObject obj)
        {
            Debug.Log(string.Format("<color=teal>{0}</color> at <color=darkblue>{1}</color>: {2}",
                GetType(), Parent == null ? "NO PARENT" : Parent.name, message), obj);
        }
    }
}
