/*
 * Helpers that activate one object and then deactivate another. The extension overloads ignore the
 * MonoBehaviour they are called on, and if both arguments are the same object it ends inactive.
 */
using UnityEngine;

namespace UIC
{
    public static class UICMethodExtensions
    {
        public static void ActiveSwitch(this MonoBehaviour m, GameObject active, GameObject inactive)
        {
            active.SetActive(true);
            inactive.SetActive(false);
        }

        public static void ActiveSwitch(this MonoBehaviour m, MonoBehaviour active, MonoBehaviour inactive)
        {
            active.gameObject.SetActive(true);
            inactive.gameObject.SetActive(false);
        }

        public static void ActiveSwitch(GameObject active, GameObject inactive)
        {
            active.SetActive(true);
            inactive.SetActive(false);
        }
    }
}
