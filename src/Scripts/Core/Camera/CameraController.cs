/*
 * Places the camera each frame at the target's position plus an offset rotated by the target's
 * rotation, and aims it by the target's rotation combined with an Euler angle. MoveToFront snaps
 * the offset and angle to the front pose, and StartMovingToDefault blends them back over
 * movingToDefaultDuration in a coroutine. SetHeight freezes the camera's y until it is released,
 * and Shake adds random jitter for shakeDuration seconds. The current offset and angle are shared
 * state: the coroutine writes them and Follow reads them.
 */
using System.Collections;
using UnityEngine;

namespace Synovik.Core.Camera
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField] private Transform target;

        [Header("Offsets")]
        [SerializeField] private Vector3 defaultOffset;
        [SerializeField] private Vector3 defaultRotation;
        [SerializeField] private Vector3 frontOffset;
        [SerializeField] private Vector3 frontRotation;
        [SerializeField] private float movingToDefaultDuration = 1f;

        [Header("Shake")]
        [SerializeField] private float shakeDuration = 0.3f;
        [SerializeField] private float shakeAmplitude = 0.2f;

        /// <summary>
        /// The values Follow actually uses; Awake starts them at the defaults.
        /// </summary>
        private Vector3 currentOffset;
        private Vector3 currentRotation;
        private bool isHeightHeld;
        private float heldHeight;
        private float shakeEndTime;
        private Coroutine movingCoroutine;

        private void Awake()
        {
            currentOffset = defaultOffset;
            currentRotation = defaultRotation;
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the target has already moved this frame when the
        /// camera follows.
        /// </summary>
        private void LateUpdate()
        {
            Follow();
        }

        /// <summary>
        /// Releases any held height and repositions immediately rather than waiting for the next
        /// LateUpdate.
        /// </summary>
        public void AttachOnPlayer()
        {
            isHeightHeld = false;
            Follow();
        }

        public void MoveToFront()
        {
            // A running blend would overwrite the front pose on its next frame, so it is stopped
            // first.
            if (movingCoroutine != null) { StopCoroutine(movingCoroutine); }

            currentOffset = frontOffset;
            currentRotation = frontRotation;
            Follow();
        }

        public void StartMovingToDefault()
        {
            // Restarting means the blend always begins from the current pose.
            if (movingCoroutine != null) { StopCoroutine(movingCoroutine); }

            movingCoroutine = StartCoroutine(MovingToDefault());
        }

        public void SetHeight()
        {
            // Captures the camera's own current world y, not the target's; it stays fixed until
            // ResetHeight or AttachOnPlayer.
            heldHeight = transform.position.y;
            isHeightHeld = true;
        }

        public void ResetHeight()
        {
            isHeightHeld = false;
        }

        public void Shake()
        {
            // A repeated call restarts the window from now rather than stacking.
            shakeEndTime = Time.time + shakeDuration;
        }

        private void Follow()
        {
            if (target == null) { return; }

            // The offset is in the target's local space: an offset of (0,2,-5) with the target
            // turned 90° about y gives a world offset of (-5,2,0).
            Vector3 position = target.position + target.rotation * currentOffset;

            if (isHeightHeld) { position.y = heldHeight; }

            if (Time.time < shakeEndTime)
            {
                // Each axis is uniform in [-1,1] times the amplitude, so with the default that is
                // up to 0.2 per axis, chosen afresh each frame.
                position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shakeAmplitude;
            }

            transform.position = position;
            transform.rotation = target.rotation * Quaternion.Euler(currentRotation);
        }

        private IEnumerator MovingToDefault()
        {
            Vector3 startOffset = currentOffset;
            Vector3 startRotation = currentRotation;
            float currentTime = 0f;

            while (currentTime < movingToDefaultDuration)
            {
                // t = currentTime / duration; with duration 1 and 0.25 s elapsed the pose is a
                // quarter of the way. Time is added after the lerp, so the first frame uses t = 0.
                currentOffset = Vector3.Lerp(startOffset, defaultOffset, currentTime / movingToDefaultDuration);
                currentRotation = Vector3.Lerp(startRotation, defaultRotation, currentTime / movingToDefaultDuration);
                currentTime += Time.deltaTime;
                yield return null;
            }

            // The loop ends with t below 1, so the pose is snapped to the exact default; with a
            // duration of 0 or less the loop is skipped and this runs at once.
            currentOffset = defaultOffset;
            currentRotation = defaultRotation;
            movingCoroutine = null;
        }
    }
}
