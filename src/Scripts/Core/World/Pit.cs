/*
 * Trigger volume that records the player's first entry into a pit and logs it. It logs every
 * collider that enters. A flag keeps it from counting the player twice until the pit is enabled
 * again or the player respawns.
 */
using Synovik.Core.Character;
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Core.Props {        
    [AddComponentMenu("Synovik/Props/Pit")]
    [RequireComponent(typeof(BoxCollider))]
    public class Pit : MonoBehaviour {
        [SerializeField] private BoxCollider attachedCollider;

        private bool interacted;

        private void Start() {
            // Subscribed once in Start, so the flag also resets on respawn while the pit stays
            // enabled.
            GameManager.PlayerCharacter.PlayerRespawned += OnPlayerRespawn;
        }

        /// <summary>
        /// Clearing the flag here lets a re-enabled pit count the player again.
        /// </summary>
        private void OnEnable() {
            interacted = false;
        }

        private void OnTriggerEnter(Collider other) {
            Debug.LogWarning("Pit entered: " + other.name, other);

            if (interacted) {
                return;
            }
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                interacted = true;
                Debug.LogWarning("Pit entered: PLAYER");
            }
        }

        private void OnPlayerRespawn() {
            interacted = false;
        }
    }
}
