/*
 * Keeps the current language in static state and raises a static event each time it is assigned,
 * so text that depends on it can refresh.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PG.LanguageSystem
{
    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager intance;
        public static UnityEvent OnLanguageChange = new UnityEvent();

        private static LanguageEnum currentLanguage;
        public static LanguageEnum CurrentLanguage {
            get => currentLanguage;
            set {
                currentLanguage = value;
                // Fires on every assignment, even when the new value equals the old one.
                OnLanguageChange?.Invoke();
            }
        }

        void Awake() {
            if (intance == null) {
                intance = this;
            }
            else {
                // Removes only this extra component, not its GameObject; the language and event
                // are static, so they are shared regardless of which instance survives.
                Destroy(this);
            }
        }
    }
}
