/*
 * Pooled box trigger that, on player entry, pushes its five blocking flags to the character in one
 * call.
 */
using Synovik.Core.Character;
using PG.EditorExtensions;
using PG.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {
    [AddComponentMenu("Synovik/Props/Track blocker")]
    [RequireComponent(typeof(BoxCollider))]
    public class TrackBlocker : PoolableObject {
        [SerializeField] private BoxCollider attachedCollider;
        
        [HeaderAttribute("Blocked tracks (controlled from Chunk settings)")]
        [ReadOnly] public bool blockLeft;
        [ReadOnly] public bool blockMid;
        [ReadOnly] public bool blockRight;
        [ReadOnly] public bool blockJump;
        [ReadOnly] public bool blockSlide;

        /// <summary>
        /// No exit handler exists, so this class never clears the flags it applied.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                character.SetTrackBlockers(blockLeft, blockMid, blockRight, blockJump, blockSlide);
            }
        }
    }
}
