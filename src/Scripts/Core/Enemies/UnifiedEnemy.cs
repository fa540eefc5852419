/*
 * An enemy whose reaction depends on the runner's state. The animation-only call just plays
 * Attack. Real contact damages the runner when it is neither jumping, sliding nor swiping;
 * otherwise this enemy dies and the kill is recorded by method. The kill goes through the runner's
 * RunnerAnimationController.Strike when one exists, so the hit animation and hit events run.
 */
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props.Enemies {
    public class UnifiedEnemy : Enemy {
        [SerializeField] private Animator animator;

        private const string AttackState = "Attack";

        public void PlayerEntered(RunnerCharacter character, bool isForAnim) {
            if (IsDead) {
                return;
            }

            // This path never deals damage or kills.
            if (isForAnim) {
                if (!IsFrozen && animator != null) {
                    animator.Play(AttackState);
                }
                return;
            }

            bool isSwiping = character.IsSwiping || character.IsAfterSwipe;
            // A frozen enemy never damages the runner, and it dies even if the runner is in no
            // move state; no kill-method statistic is recorded in that case.
            if (!IsFrozen && !character.IsJumping && !character.IsSliding && !isSwiping) {
                character.TakeDamage(RunnerCharacter.DamageType.Weak);
                return;
            }

            // When several states hold, jump takes priority over slide, and slide over swipe.
            if (character.IsJumping) {
                GameManager.GameStatistics?.ZombiesKilledByJump();
            } else if (character.IsSliding) {
                GameManager.GameStatistics?.ZombiesKilledBySlide();
            } else if (isSwiping) {
                GameManager.GameStatistics?.ZombiesKilledBySwipe();
            }

            if (character.RunnerAnimationController != null) {
                character.RunnerAnimationController.Strike(this);
            } else {
                Kill();
            }
        }

        protected override void OnContact(RunnerCharacter character) {
            PlayerEntered(character, false);
        }
    }
}
