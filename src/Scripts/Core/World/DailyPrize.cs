/*
 * Pooled daily-prize pickup that spins its visual. On touching the runner, it registers the prize
 * with the shop's daily rewards and drops itself from every generated chunk's prize list before
 * going back through the pool base's Destroy.
 */
using UnityEngine;
using Synovik.Core.Character;
using Synovik.Meta.Economics;
using PG.ObjectPooling;

namespace Synovik.Core.Props {
    [RequireComponent(typeof(BoxCollider))]
    public class DailyPrize : PoolableObject {
        [SerializeField] private BoxCollider attachedCollider;

        [SerializeField] private Transform visual;
        [SerializeField] private float rotateSpeed;
        
        private float rotateAngle;
        
        private void Update() {
            if (visual != null) {
                // Repeat wraps the angle into 0–360: at 350 degrees, a speed of 200 and a 0.1 s
                // frame, the sum is 370, which becomes 10.
                rotateAngle = Mathf.Repeat(rotateAngle + Time.deltaTime * rotateSpeed, 360f);
                visual.rotation = Quaternion.Euler(0, rotateAngle, 0);
            }
        }

        private void OnTriggerEnter(Collider other) {
            if (other.GetComponent<RunnerCharacter>() != null) {
                FindObjectOfType<Shop>().DailyRewards.RegisterDailyPrize();
                // The prize keeps no parent chunk, so it is removed from every chunk's list.
                GameManager.WorldGenerator.GeneratedChunks.ForEach(chunk => chunk.ParentedDailyPrizes.Remove(this));
                Destroy();
            }
        }
    }
}
