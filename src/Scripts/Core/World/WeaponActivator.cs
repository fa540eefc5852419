/*
 * Trigger that switches the runner's weapon aiming on or off when the runner passes through. It
 * passes the chosen weapon's InfoID, or 0 when none is set. It hides its visual on contact and
 * shows it again each time it is enabled.
 */
using Synovik.Core.Character;
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Core.Props {    
    [RequireComponent(typeof(BoxCollider))]
    public class WeaponActivator : MonoBehaviour {
        [SerializeField] private BoxCollider attachedCollider;
        [SerializeField] private EquipmentInfo rangeWeapon;
        /// <summary>
        /// Passed straight to SetActiveState: true turns aiming on and false turns it off.
        /// </summary>
        [SerializeField] private bool isEnabling;
        [SerializeField] private GameObject visual;

        private void OnEnable() {
            if (visual != null) {
                visual.SetActive(true);
            }
        }

        private void OnTriggerEnter(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                // With no weapon assigned, the ID falls back to 0.
                character.WeaponAimer.SetActiveState(isEnabling, rangeWeapon != null ? rangeWeapon.InfoID : 0);
                if (visual != null) {
                    // Only the visual is hidden and the collider stays active, so a later entry
                    // triggers the call again.
                    visual.SetActive(false);
                }
            }
        }
    }
}
