/*
 * Pooled obstacle whose child ObstaclePart colliders report contact with the player or with other
 * obstacles. With obstacleOnly set, player contact records this obstacle as the last damaging one
 * and deals deadly or weak damage. A destructable, non-deadly obstacle also kills itself.
 * Otherwise contact is raised through PlayerEntered, and kills go to the linked enemy. The
 * interacted flag limits player handling to one hit until OnEnable or ResetInteracted clears it.
 */
using System;
using System.Collections.Generic;
using Synovik.Core.Character;
using Synovik.Core.Props.Enemies;
using PG.EditorExtensions;
using PG.ObjectPooling;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Synovik.Core.Props.Obstacles {
    [AddComponentMenu("Synovik/Props/Obstacle")]
    [SelectionBase]
    public class Obstacle : PoolableObject {
        /// <summary>
        /// Target of every kill when obstacleOnly is false. It must be set in that mode.
        /// </summary>
        [ReadOnly] public Enemy enemy;
        
        [HeaderAttribute("Which positions should be blocked")]
        [SerializeField] private bool blocksTop = true;
        [SerializeField] private bool blocksMiddle = true;
        [SerializeField] private bool blocksBottom = true;
        
        [SerializeField] [EnumFlags] private DestructionLogic destructionLogic;
        [SerializeField] [ReadOnly] private List<DestructionLogic> destructionType;

        [HeaderAttribute("Destructable properties")]
        [ReadOnly] public bool obstacleOnly = true;

        [ReadOnly] public bool destructableByObstacle;

        [SerializeField] private bool isDestructable = true;
        [SerializeField] private bool deadlyObstacle;

        public event Action<Obstacle, RunnerCharacter> PlayerEntered;

        [HeaderAttribute("Init on enable")]
        [SerializeField] private bool initOnEnable;
        [SerializeField] private bool shouldCorrectSpawn;
        [SerializeField] private int respawnTrack;
        [SerializeField] private float respawnDistance;
        [SerializeField] private bool damagesInvincibility;

        [SerializeField] private Collider[] blockingColliders;
        
        public List<DestructionLogic> DestructionType => destructionType;

        public bool ShouldCorrectSpawn { get; private set; }
        public int RespawnTrack { get; private set; }
        public float RespawnDistance { get; private set; }
        public bool DamagesInvincibility { get; private set; }

        /// <summary>
        /// Chunk whose ParentedObstacles list holds this obstacle. Kill needs it assigned when
        /// obstacleOnly is true.
        /// </summary>
        public World.Chunk ParentedChunk;

        private bool interacted;

        /// <summary>
        /// Runs on each reuse from the pool, so a recycled obstacle can hit the player again.
        /// </summary>
        private void OnEnable() {
            interacted = false;
            // Without initOnEnable, the respawn properties keep whatever SetObstacleProperties was
            // last given by its caller.
            if (initOnEnable) {
                SetObstacleProperties(shouldCorrectSpawn, respawnTrack, respawnDistance, damagesInvincibility);
            }
        }

        public void SetObstacleProperties(bool shouldCorrectSpawn, int respawnTrack, float respawnDistance, bool damagesInvincibility) {
            ShouldCorrectSpawn = shouldCorrectSpawn;
            RespawnTrack = respawnTrack;
            RespawnDistance = respawnDistance;
            DamagesInvincibility = damagesInvincibility;
        }

        public void ResetInteracted() {
            interacted = false;
        }

        public void OnCollidingWithPlayer(RunnerCharacter character) {
            // Repeat contacts, and contacts while the character is not running, are dropped. The
            // latter does not set interacted, so a later contact while running still counts.
            if (interacted || !character.IsRunning) {
                return;
            }
            interacted = true;
            if (obstacleOnly) {
                GameManager.LastDamagingObstacle = this;
                // The deadly branch returns before the destruction check, so a deadly obstacle is
                // never killed by touching the player.
                if (deadlyObstacle) {
                    character.TakeDamage(RunnerCharacter.DamageType.Deadly, DamagesInvincibility);
                    return;
                }

                if (isDestructable) {
                    // Destruction happens before the weak damage is applied. The damage call
                    // passes false where the deadly branch passes DamagesInvincibility.
                    Kill();
                }
                
                character.TakeDamage(RunnerCharacter.DamageType.Weak, false);
            } else {
                PlayerEntered?.Invoke(this, character);
            }
        }

        public void OnCollidingWithObstacle(Obstacle otherObstacle) {
            // Only obstacles flagged destructableByObstacle react to other obstacles.
            if (!destructableByObstacle) {
                return;
            }
            if (obstacleOnly) {
                Kill();
            } else {
                enemy.Kill();
            }
        }

        public void Kill() {
            // Only plain obstacles count toward destruction statistics. They leave their chunk's
            // list before Destroy is called.
            if (obstacleOnly) {
                GameManager.GameStatistics.ObstacleDestroyed();
                ParentedChunk.ParentedObstacles.Remove(this);
                Destroy();
            } else {
                enemy.Kill();
            }
        }
    }
}
