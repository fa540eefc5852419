/*
 * Pooled booster pickup that spins a child transform and, on contact with the runner, activates
 * its booster on that character. It also counts the find in game statistics and removes itself
 * from every generated chunk's booster list before returning through the pool base's Destroy.
 */
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using PG.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props {
    [RequireComponent(typeof(SphereCollider))]
    public class PickUpBooster : PoolableObject {
        [SerializeField] private SphereCollider attachedCollider;
        [SerializeField] private Booster booster;
        [SerializeField] private float rotateSpeed = 50f;
        [SerializeField] private Transform rotationObject;
        
        private float rotateAngle;

        private void Update() {
            // Speed is in degrees per second: at the default 50 and a 0.02 s frame, the angle
            // grows by 1 degree.
            rotateAngle = Mathf.Repeat(rotateAngle + (rotateSpeed * Time.deltaTime), 360f);
            rotationObject.rotation = Quaternion.Euler(0, rotateAngle, 0);
        }

        private void OnTriggerEnter(Collider other) {
            var character = other.GetComponent<RunnerCharacter>();
            if (character != null) {
                booster.Activate(character);
                GameManager.GameStatistics.BoosterFound();
                // The booster keeps no parent chunk, so it is removed from every chunk's list.
                GameManager.WorldGenerator.GeneratedChunks.ForEach(chunk => chunk.ParentedPickUpBoosters.Remove(this));
                Destroy();
            }
        }
    }
}
