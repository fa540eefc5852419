/*
 * Marks a point where the world turns. The chunk builder fills in side, radius, pivot and owning
 * chunk with SetState, and the world generator's RotateWorld reads them when the runner enters
 * this trigger.
 */
using Synovik.Core.Character;
using Synovik.Core.World;
using UnityEngine;

namespace Synovik.Core.Props {

    public class ChunkRotator : MonoBehaviour {

        public bool IsLeft { get; private set; }
        public float Radius { get; private set; }
        public Vector3 RotationPosition { get; private set; }
        public Chunk ParentChunk { get; private set; }

        public void SetState(bool isLeft, float radius, Vector3 rotationPosition, Chunk parentChunk) {
            IsLeft = isLeft;
            Radius = radius;
            RotationPosition = rotationPosition;
            ParentChunk = parentChunk;
        }

        private void OnTriggerEnter(Collider other) {
            if (other.transform.GetComponent<RunnerCharacter>() != null) {
                // The rotator passes itself, so RotateWorld reads the four stored values; the
                // destroy below is deferred to the end of the frame.
                GameManager.WorldGenerator.RotateWorld(this);
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Any disable, including its chunk being switched off, destroys the marker instead of
        /// leaving it for reuse.
        /// </summary>
        private void OnDisable() {
            Destroy(gameObject);
        }
    }
}
