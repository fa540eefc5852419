/*
 * Turns swipes from TouchDetector into RunnerCharacter moves: the swipe's larger axis picks
 * left/right or up/down, and a mask of allowed directions filters the result before MoveToSide,
 * Jump or Slide is called. It listens only while enabled.
 */
using Synovik.Core.Camera;
using UnityEngine;

namespace Synovik.Core.Character
{
    public class CharacterPlayerController : MonoBehaviour
    {
        /// <summary>
        /// Directions other than Forward are single bits so they can be combined; Forward is 0, so
        /// it never passes the mask test, and a swipe never produces it.
        /// </summary>
        [System.Flags]
        public enum InputDirection
        {
            Forward = 0,
            Up = 1,
            Down = 2,
            Left = 4,
            Right = 8
        }

        [Header("Attached components")]
        [SerializeField] private RunnerCharacter baseCharacter;

        /// <summary>
        /// All four swipe directions are allowed until SetAvailableInputs replaces the mask.
        /// </summary>
        private InputDirection availableInputs = InputDirection.Up | InputDirection.Down | InputDirection.Left | InputDirection.Right;

        private void OnEnable()
        {
            TouchDetector.SwipeDetected += OnSwipeDetected;
        }

        private void OnDisable()
        {
            TouchDetector.SwipeDetected -= OnSwipeDetected;
        }

        public void SetAvailableInputs(InputDirection inputDirection, Object sender)
        {
            // Replaces the whole mask rather than adding to it.
            availableInputs = inputDirection;
        }

        private void OnSwipeDetected(SwipeData swipe)
        {
            Vector2 delta = swipe.EndPosition - swipe.StartPosition;
            // A tie (|dx| == |dy|) goes to the vertical axis, and a zero delta gives Down; e.g.
            // (-300,0) is Left and (40,-200) is Down.
            InputDirection direction = Mathf.Abs(delta.x) > Mathf.Abs(delta.y)
                ? (delta.x < 0f ? InputDirection.Left : InputDirection.Right)
                : (delta.y > 0f ? InputDirection.Up : InputDirection.Down);

            // A bit test: with a mask of Up | Down, a Left swipe is dropped.
            if ((availableInputs & direction) == 0) { return; }

            switch (direction)
            {
                case InputDirection.Left:
                    baseCharacter.MoveToSide(RunnerCharacter.SideDirection.Left);
                    break;
                case InputDirection.Right:
                    baseCharacter.MoveToSide(RunnerCharacter.SideDirection.Right);
                    break;
                case InputDirection.Up:
                    baseCharacter.Jump();
                    break;
                case InputDirection.Down:
                    baseCharacter.Slide();
                    break;
            }
        }
    }
}
