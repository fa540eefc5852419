/*
 * Relays each RunnerCharacter that enters this trigger to the assigned enemy, along with this
 * zone's isForAnim flag. Colliders with no RunnerCharacter are ignored.
 */
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Enemies {    
    [RequireComponent(typeof(BoxCollider))]
    public class DetectionZone : MonoBehaviour {
        [SerializeField] private UnifiedEnemy enemy;
        [SerializeField] private bool isForAnim;
        [SerializeField] private BoxCollider attachedCollider;
        
        private void OnTriggerEnter(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                enemy.PlayerEntered(character, isForAnim);
            }
        }
    }
}
