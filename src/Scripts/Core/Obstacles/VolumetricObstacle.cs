/*
 * Relays contact start and end to the player through the same call. True marks entry and false
 * marks leaving.
 */
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {

    public class VolumetricObstacle : MonoBehaviour {
        [SerializeField] private VolumetricObstaclePart baseCollider;
        [SerializeField] private VolumetricObstaclePart triggerCollider;

        public void PlayerEntered(RunnerCharacter player) {
            player.OnObstacleContact(this, true);
        }

        public void PlayerLeft(RunnerCharacter player) {
            player.OnObstacleContact(this, false);
        }
    }
}
