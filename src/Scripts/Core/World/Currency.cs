/*
 * Pooled coin or diamond pickup. Every instance copies one shared static angle each frame, so they
 * all spin in step. When the runner touches it, the pickup credits the matching statistic, plays a
 * random clip, flashes a shine, leaves its parent chunk's coin list and goes back through the pool
 * base's Destroy.
 */
using Synovik.Audio;
using Synovik.Core.Character;
using System;
using System.Collections;
using PG.EditorExtensions;
using PG.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props {
    [AddComponentMenu("Synovik/Props/Coin")]
    [RequireComponent(typeof(SphereCollider))]
    public class Currency : PoolableObject {
        [SerializeField] private SphereCollider attachedCollider;

        [SerializeField] private CurrencyType currencyType;

        [SerializeField] private AudioClip[] collectSounds;
        [SerializeField] private GameObject shineObject;

        private AudioSource coinAudioSource;

        /// <summary>
        /// Static and shared by every coin; whatever writes it turns all coins at once.
        /// </summary>
        public static float RotateAngle;
        public World.Chunk ParentChunk;

        public enum CurrencyType {Coin, Diamond}
        
        private void Start() {
            coinAudioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Hides the shine so a reused coin does not come back with the flash still showing.
        /// </summary>
        private void OnDisable() {
            if (shineObject != null) shineObject.SetActive(false);
        }

        private void Update() {
            transform.rotation = Quaternion.Euler(0, RotateAngle, 0);
        }

        private void OnTriggerEnter(Collider other) {
            if (other.GetComponent<RunnerCharacter>() != null) {
                switch (currencyType) {
                    case CurrencyType.Coin:
                        GameManager.GameStatistics.CoinCollected();
                        break;
                    case CurrencyType.Diamond:
                        GameManager.GameStatistics.DiamondCollected();
                        break;
                    default:
                        // Only the two enum values are handled; any other value cast into the
                        // field throws here.
                        throw new ArgumentOutOfRangeException();
                }
                // The integer Random.Range excludes its maximum, so this picks an index from 0 to
                // Length-1 and needs at least one clip.
                AudioManager.PlayInBackground(collectSounds[UnityEngine.Random.Range(0, collectSounds.Length)]);
                StartCoroutine(CoinPickupEffect());
                // Removing the coin keeps the chunk's list from holding a coin that was already
                // collected.
                if (ParentChunk != null) {
                    ParentChunk.ParentedCoins.Remove(this);
                }
                Destroy();
            }
        }

        
        private IEnumerator CoinPickupEffect() {
            if (shineObject != null) {
                // The integer roll gives a random angle from 0 to 359 degrees, so consecutive
                // flashes look different.
                shineObject.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
                shineObject.SetActive(true);
                // The shine stays visible for only 0.025 seconds of scaled game time.
                yield return new WaitForSeconds(0.025f);
                shineObject.SetActive(false);
            }
        }
    }
}
