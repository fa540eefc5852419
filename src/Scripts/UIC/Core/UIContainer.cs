/*
 * Base screen for subclasses: Show activates the object and then calls UpdateUI, Hide deactivates
 * it, and Init and UpdateUI do nothing unless overridden.
 */
using UnityEngine;

namespace UIC
{
    public class UIContainer : MonoBehaviour
    {
        public virtual void Init()
        {
        }

        public virtual void UpdateUI()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            // The refresh comes after activation, so an override runs on an active object.
            UpdateUI();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
