/*
 * Trigger on a child collider. Its checks keep an obstacle's own parts from destroying it.
 */
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {
    /// <summary>
    /// Child component used to forward events to parent obstacle. 
    /// </summary>
    [AddComponentMenu("Synovik/Props/Obstacle part")]
    public class ObstaclePart : MonoBehaviour {
        [SerializeField] private Obstacle parentObstacle;

        public Obstacle ParentObstacle => parentObstacle;

        private void OnTriggerEnter(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                parentObstacle.OnCollidingWithPlayer(character);
            } else {
                // Non-player colliders are examined only when the parent can be destroyed by
                // obstacles.
                if (parentObstacle.destructableByObstacle) {
                    // The null-conditional gives null for colliders without an ObstaclePart, so
                    // scenery is skipped.
                    var otherObstacleRoot = other.GetComponent<ObstaclePart>()?.parentObstacle;
                    // A second part of the same obstacle resolves to the same parent and is
                    // ignored.
                    if (otherObstacleRoot != null && otherObstacleRoot != parentObstacle) {
                        parentObstacle.OnCollidingWithObstacle(otherObstacleRoot);
                    }
                }
            }
        }
    }
}
