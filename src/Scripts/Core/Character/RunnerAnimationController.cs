/*
 * Drives the current skin's Animator from RunnerCharacter events and plays the skin's step sounds.
 * It subscribes on enable and unsubscribes on disable. Each event maps to a fixed state name
 * passed to Animator.Play. Strike plays the hit state, kills the given enemy and raises
 * HitStarted, HitHappened and HitFinished in that order, all within the one call. Animation calls
 * do nothing when there is no skin or animator.
 */
using System;
using Synovik.Audio;
using Synovik.Core.Props.Enemies;
using UnityEngine;

namespace Synovik.Core.Character
{
    public class RunnerAnimationController : MonoBehaviour
    {
        #region attached components

        [Header("Attached components")]
        [SerializeField] private RunnerCharacter baseCharacter;

        #endregion

        /// <summary>
        /// These strings are passed to Animator.Play, so the skin's animator controller needs
        /// states with exactly these names.
        /// </summary>
        private const string IdleState = "Idle";
        private const string RunState = "Run";
        private const string JumpState = "Jump";
        private const string SlideState = "Slide";
        private const string LeftState = "Left";
        private const string RightState = "Right";
        private const string DeathState = "Death";
        private const string HitState = "Hit";

        public event Action HitStarted;
        public event Action HitHappened;
        public event Action HitFinished;

        private void OnEnable()
        {
            baseCharacter.StartedRunning += OnStartedRunning;
            baseCharacter.StoppedRunning += OnStoppedRunning;
            baseCharacter.PlayerRespawned += OnPlayerRespawned;
            baseCharacter.Jumped += OnJumped;
            baseCharacter.Slided += OnSlided;
            baseCharacter.MovedLeft += OnMovedLeft;
            baseCharacter.MovedRight += OnMovedRight;
            baseCharacter.Died += OnDied;
        }

        /// <summary>
        /// Mirrors OnEnable, so a disabled controller stops reacting and the character's events
        /// stop holding references to it.
        /// </summary>
        private void OnDisable()
        {
            baseCharacter.StartedRunning -= OnStartedRunning;
            baseCharacter.StoppedRunning -= OnStoppedRunning;
            baseCharacter.PlayerRespawned -= OnPlayerRespawned;
            baseCharacter.Jumped -= OnJumped;
            baseCharacter.Slided -= OnSlided;
            baseCharacter.MovedLeft -= OnMovedLeft;
            baseCharacter.MovedRight -= OnMovedRight;
            baseCharacter.Died -= OnDied;
        }

        /// <summary>
        /// The events fire synchronously around enemy.Kill, so HitHappened and HitFinished
        /// listeners run after the enemy has been deactivated and pooled.
        /// </summary>
        public void Strike(Enemy enemy)
        {
            Play(HitState);
            HitStarted?.Invoke();
            enemy.Kill();
            HitHappened?.Invoke();
            HitFinished?.Invoke();
        }

        public void OnStep()
        {
            // A random step clip comes from SkinSounds.StepSound and is played through
            // AudioManager; a missing skin or missing sounds are skipped.
            SkinSounds skinSounds = baseCharacter.CurrentSkin != null ? baseCharacter.CurrentSkin.SkinSounds : null;
            if (skinSounds != null) { AudioManager.PlayInBackground(skinSounds.StepSound); }
        }

        private void OnStartedRunning() => Play(RunState);

        private void OnStoppedRunning()
        {
            // With no lives left Idle is not played, so it cannot replace the Death state.
            if (baseCharacter.NumberOfLives > 0) { Play(IdleState); }
        }

        private void OnPlayerRespawned() => Play(IdleState);
        private void OnJumped() => Play(JumpState);
        private void OnSlided() => Play(SlideState);
        private void OnMovedLeft() => Play(LeftState);
        private void OnMovedRight() => Play(RightState);
        private void OnDied() => Play(DeathState);

        private void Play(string state)
        {
            // The animator is looked up on every call, so a skin change takes effect at once.
            Animator animator = baseCharacter.CurrentSkin != null ? baseCharacter.CurrentSkin.SkinAnimator : null;
            if (animator != null) { animator.Play(state); }
        }
    }
}
