/*
 * Box trigger that forwards RunnerCharacter entry and exit to its parent VolumetricObstacle. Other
 * colliders are ignored.
 */
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {
    [RequireComponent(typeof(BoxCollider))]
    public class VolumetricObstaclePart : MonoBehaviour {
        [SerializeField] private BoxCollider attachedCollider;

        [SerializeField] private VolumetricObstacle parentObstacle;

        public BoxCollider AttachedCollider => attachedCollider;

        /// <summary>
        /// Each part reports on its own, so two parts touching the player produce two entry calls.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                parentObstacle.PlayerEntered(character);
            }
        }

        private void OnTriggerExit(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                parentObstacle.PlayerLeft(character);
            }
        }
    }
}
