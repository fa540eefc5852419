/*
 * Static tutorial outcome hooks: failure stops the game through GameManager, and completion sets
 * TutorialPassed on the PlayerDataManager singleton.
 */
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Core
{
    public class TutorialManager : MonoBehaviour
    {
        public static void TutorialFailed()
        {
            GameManager.StopGame();
        }

        public static void TutorialComplete()
        {
            ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed = true;
        }
    }
}
