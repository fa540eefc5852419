/*
 * Classifies the first touch as a tap or a swipe. Began stores the start point; Ended compares the
 * distance to minSwipeDistance and raises TouchDetected or SwipeDetected. The events are static,
 * so listeners subscribe without a reference to the detector.
 */
using System;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class TouchDetector : MonoBehaviour
    {
        [SerializeField] private float minSwipeDistance = 50f;

        public static event Action<Vector2> TouchDetected;
        public static event Action<SwipeData> SwipeDetected;

        private Vector2 startPosition;
        private bool isTouching;

        private void Update()
        {
            // Only finger 0 is read, and the Moved, Stationary and Canceled phases are ignored.
            if (Input.touchCount == 0) { return; }

            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                startPosition = touch.position;
                isTouching = true;
            }
            else if (touch.phase == TouchPhase.Ended && isTouching)
            {
                // The isTouching flag keeps an Ended with no preceding Began from firing an event.
                isTouching = false;

                // Distance is in pixels: ends 30 px apart with the default of 50 count as a tap at
                // the end point, while exactly 50 counts as a swipe.
                if (Vector2.Distance(startPosition, touch.position) < minSwipeDistance) { TouchDetected?.Invoke(touch.position); }
                else { SwipeDetected?.Invoke(new SwipeData { StartPosition = startPosition, EndPosition = touch.position }); }
            }
        }
    }
}
