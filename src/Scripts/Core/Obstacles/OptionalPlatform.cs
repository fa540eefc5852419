/*
 * Shows or hides the platform object by activating or deactivating it.
 */
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {
    public class OptionalPlatform : MonoBehaviour {
        public void SetState(bool shouldSpawn) {
            gameObject.SetActive(shouldSpawn);
        }
    }
}
