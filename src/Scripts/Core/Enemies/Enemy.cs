/*
 * A pooled enemy with hit points and a kind. Death comes from damage reaching zero or from a
 * direct Kill call; either way it is counted in the game statistics by kind, removed from its
 * chunk's list and returned to the pool. An optional Obstacle body forwards player contact to
 * OnContact for subclasses. Initialize must run on each spawn, because a pooled instance keeps its
 * flags and health from its last use.
 */
using Synovik.Core.Character;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using PG.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Enemies {
    public class Enemy : PoolableObject {
        public enum EnemyType {
            Normal,
            Patrolling,
            Shield
        }

        [SerializeField] private EnemyType enemyType;
        [SerializeField] private int health = 1;
        [SerializeField] private Obstacle body;
        [SerializeField] private float currentTrack;

        public float CurrentTrack => currentTrack;
        public Chunk ParentChunk { get; set; }

        protected bool IsDead { get; private set; }
        protected bool IsFrozen { get; private set; }

        private int currentHealth;

        private void Awake() {
            // Wired once in Awake, because an instance reused from the pool does not get Awake
            // again, which keeps the subscription to a single one.
            if (body != null) {
                body.enemy = this;
                body.obstacleOnly = false;
                body.PlayerEntered += OnBodyEntered;
            }
        }

        public void Initialize(float track) {
            currentTrack = track;
            // Health resets from the serialized starting value.
            currentHealth = health;
            IsDead = false;
            IsFrozen = false;
        }

        public void Kill() {
            // The guard keeps statistics from counting a kill twice and the instance from being
            // pooled twice.
            if (IsDead) {
                return;
            }
            IsDead = true;

            switch (enemyType) {
                case EnemyType.Normal:
                    // Statistics are skipped when GameStatistics is null.
                    GameManager.GameStatistics?.NormalZombieKilled();
                    break;
                case EnemyType.Patrolling:
                    GameManager.GameStatistics?.PatrollingZombieKilled();
                    break;
                case EnemyType.Shield:
                    GameManager.GameStatistics?.ShieldZombieKilled();
                    break;
            }

            if (ParentChunk != null && ParentChunk.ParentedEnemies != null) {
                ParentChunk.ParentedEnemies.Remove(this);
            }
            // This is PoolableObject.Destroy, which deactivates and pools the object rather than
            // destroying it.
            Destroy();
        }

        public void Freeze() {
            IsFrozen = true;
        }

        public void TakeDamage(int damage) {
            if (IsDead) {
                return;
            }
            // E.g. health 3 and damage 2 leaves 1; another 2 gives -1, which kills.
            currentHealth -= damage;
            if (currentHealth <= 0) {
                Kill();
            }
        }

        protected virtual void OnContact(RunnerCharacter character) {
        }

        private void OnBodyEntered(Obstacle obstacle, RunnerCharacter character) {
            OnContact(character);
        }
    }
}
