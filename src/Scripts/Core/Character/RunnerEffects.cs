/*
 * Plays the runner's hit and dust particles and toggles the shield object on request. It also
 * reacts to coin collection by running the coin particles for a fixed time. Start subscribes to
 * the statistics' coin event. Each collected coin then starts its own coroutine, which plays the
 * coin effect and stops it after coinEffectDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Synovik.Core.Character
{
    public class RunnerEffects : MonoBehaviour
    {
        #region attached components

        [Header("Attached components")]
        [SerializeField] private RunnerCharacter baseCharacter;

        #endregion
        
        #region effects

        [Header("Effects")]
        [SerializeField] private ParticleSystem hitEffect;
        [SerializeField] private ParticleSystem dustEffect;
        
        [SerializeField] private GameObject shieldEffect;

        [Header("Coin effect")]
        [SerializeField] private ParticleSystem coinEffect;
        [SerializeField] private float coinEffectDuration;
        
        #endregion
        
        void Start()
        {
            // GameManager.GameStatistics must already be set when Start runs, or this subscription
            // fails.
            GameManager.GameStatistics.CoinCollectedEvent += OnCoinCollected;
        }

        public void PlayHitEffect()
        {
            hitEffect.Play();
        }
        
        public void PlayDustEffect()
        {
            dustEffect.Play();
        }

        public void ActivateShieldEffect(bool state)
        {
            shieldEffect.SetActive(state);
        }

        #region coin effect

        private void OnCoinCollected()
        {
            // Each coin starts a separate coroutine, so with overlapping coins the earliest Stop
            // ends the particles. For example, with duration 1 and coins at 0 and 0.5, the effect
            // stops at 1.
            StartCoroutine(CoinCollectEffect());
        }

        private IEnumerator CoinCollectEffect()
        {
            coinEffect.Play();
            // Real waiting time that scales with Time.timeScale, as WaitForSeconds does.
            yield return new WaitForSeconds(coinEffectDuration);
            coinEffect.Stop();
        }

        #endregion
    }

}
