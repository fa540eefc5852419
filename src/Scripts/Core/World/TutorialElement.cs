/*
 * Tutorial steps placed as triggers in the track. A starting element fires TutorialStarted and
 * limits input to Forward. A finishing element restores a chosen input set and marks the tutorial
 * complete. A normal step slows time, allows only one move and waits for the matching player
 * event. Doing the move restores time and the after-exit inputs, while leaving the trigger first
 * reports failure.
 */
using System;
using PG.EditorExtensions;
using Synovik.Core.Character;
using UnityEngine;

namespace Synovik.Core.Props {
    [RequireComponent(typeof(BoxCollider))]
    public class TutorialElement : MonoBehaviour {
        [SerializeField] private BoxCollider attachedCollider;

        /// <summary>
        /// Written to Time.timeScale: at 0.01, one real second moves game time by 0.01 seconds.
        /// </summary>
        [SerializeField] private float timeSlow = 0.01f;
        [SerializeField] private bool startingElement;
        [SerializeField] private bool finishingElement;
        [SerializeField] private CharacterPlayerController.InputDirection inputDirection;
        /// <summary>
        /// Flags field, so several directions can be allowed at once after the step.
        /// </summary>
        [SerializeField] [EnumFlags] private CharacterPlayerController.InputDirection afterExitDirections;
        [SerializeField] private bool showUIElement;

        public static event Action<CharacterPlayerController.InputDirection> TutorialElementEntered;
        public static event Action TutorialElementFinished;
        public static event Action TutorialStarted;
        public static event Action TutorialEnded;

        private void OnTriggerEnter(Collider other) {
            if (other.GetComponent<RunnerCharacter>() == null) {
                return;
            }
            
            // Start is checked before finish, so an element marked as both acts only as a start.
            if (startingElement) {
                TutorialStarted?.Invoke();
                Debug.Log($"On tutorial start input: {CharacterPlayerController.InputDirection.Forward}");
                GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(CharacterPlayerController.InputDirection.Forward, this);
                gameObject.SetActive(false);
                // Start and finish elements deactivate at once and subscribe to nothing, which is
                // why OnTriggerExit ignores them.
                return;
            }
            if (finishingElement) {
                TutorialEnded?.Invoke();
                Debug.Log($"After finish input: {inputDirection}");
                GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(afterExitDirections, this);
                TutorialManager.TutorialComplete();
                gameObject.SetActive(false);
                return;
            }
            
            // Time is slowed before the switch below, so an unsupported direction throws after the
            // slowdown.
            Time.timeScale = timeSlow;
            Debug.Log($"New tutorial input: {inputDirection}", this);
            GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(inputDirection, this);
            if (showUIElement) TutorialElementEntered?.Invoke(inputDirection);

            // Only Left, Right, Up and Down map to a player event; any other value throws.
            switch (inputDirection) {
                case CharacterPlayerController.InputDirection.Left:
                    GameManager.PlayerCharacter.MovedLeft += OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Right:
                    GameManager.PlayerCharacter.MovedRight += OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Up:
                    GameManager.PlayerCharacter.Jumped += OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Down:
                    GameManager.PlayerCharacter.Slided += OnTaskComplete;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnTriggerExit(Collider other) {
            if (other.GetComponent<RunnerCharacter>() == null) {
                return;
            }
            if (finishingElement || startingElement) {
                return;
            }
            // Leaving the trigger before the move counts as failure. It removes the handler from
            // all four events, so it does not need to know which one was added.
            Time.timeScale = 1f;
            GameManager.PlayerCharacter.MovedLeft -= OnTaskComplete;
            GameManager.PlayerCharacter.MovedRight -= OnTaskComplete;
            GameManager.PlayerCharacter.Jumped -= OnTaskComplete;
            GameManager.PlayerCharacter.Slided -= OnTaskComplete;
            TutorialManager.TutorialFailed();
        }

        /// <summary>
        /// Called by the subscribed player event when the player makes the required move.
        /// </summary>
        private void OnTaskComplete() {
            Time.timeScale = 1f;
            // Removes only the handler that the enter step added for this element's direction.
            switch (inputDirection) {
                case CharacterPlayerController.InputDirection.Left:
                    GameManager.PlayerCharacter.MovedLeft -= OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Right:
                    GameManager.PlayerCharacter.MovedRight -= OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Up:
                    GameManager.PlayerCharacter.Jumped -= OnTaskComplete;
                    break;
                case CharacterPlayerController.InputDirection.Down:
                    GameManager.PlayerCharacter.Slided -= OnTaskComplete;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // Deactivated before the inputs are widened and before TutorialElementFinished fires.
            gameObject.SetActive(false);
            Debug.Log($"After tutorial input: {afterExitDirections}", this);
            GameManager.PlayerCharacter.CharacterPlayerController.SetAvailableInputs(afterExitDirections, this);
            
            TutorialElementFinished?.Invoke();
        }
    }
}
