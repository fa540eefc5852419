/*
 * Pooled projectile that flies forward at its own extra speed plus the player's speed at enable
 * time. On a trigger with an ObstaclePart whose parent obstacle is not obstacle-only, it damages
 * that obstacle's enemy by damageAmount and calls Destroy. Any other contact leaves it flying.
 */
using Synovik.Core.Props.Obstacles;
using PG.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    [RequireComponent(typeof(SphereCollider))]
    public class Bullet : PoolableObject
    {
        #region attributes

        [SerializeField] private int damageAmount = 1;
        
        [SerializeField] private float additionalSpeed;
        [SerializeField] private float lifeTime;

        [SerializeField] private SphereCollider attachedCollider;
        
        #endregion

        #region hidden state

        private float realSpeed;

        #endregion

        #region system methods

        private void OnEnable()
        {
            // Speed is captured once per enable; for example, additionalSpeed 20 with the player
            // at 15 gives 35 for the whole flight.
            realSpeed = additionalSpeed + GameManager.PlayerCharacter.CurrentSpeed;
            Destroy(lifeTime);
        }

        void Update()
        {
            // Translate defaults to local space, so the bullet moves along its own forward axis.
            transform.Translate(realSpeed * Vector3.forward * Time.deltaTime);
        }

        #endregion
        
        #region collision trigger

        private void OnTriggerEnter(Collider other)
        {
            var potentialPart = other.GetComponent<ObstaclePart>();
            // Triggers with anything other than an obstacle part are ignored.
            if(potentialPart == null)
                return;

            // Obstacle-only obstacles neither take damage nor stop the bullet.
            if (!potentialPart.ParentObstacle.obstacleOnly)
            {
                potentialPart.ParentObstacle.enemy.TakeDamage(damageAmount);
                Destroy();
            }
        }

        #endregion
    }

}
