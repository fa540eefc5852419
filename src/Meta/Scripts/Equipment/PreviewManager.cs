/*
 * Places equipment previews in front of a dedicated camera and rotates them with horizontal
 * swipes. Awake stores the scene instance that the static Preview and HideAll rely on, so both
 * need that object to have woken first. Swipes arrive through TouchDetector, subscribed in Start
 * and removed in OnDestroy, and turn previews only while canDrag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Synovik.Meta.Data;
using PG.StandardExtensions;
using Synovik.Core.Camera;

namespace Synovik.Meta.Equipment
{
    public class PreviewManager : MonoBehaviour
    {
        private static PreviewManager instance;

        [SerializeField] private Camera previewCamera;
        /// <summary>
        /// The point lies distanceToCamera ahead of and heightDif above the preview camera; with no
        /// instance it falls back to the world origin.
        /// </summary>
        private static Vector3 PreviewPosition => instance!= null ? instance.previewCamera.transform.position + instance.previewCamera.transform.forward * instance.distanceToCamera + instance.previewCamera.transform.up * instance.heightDif : Vector3.zero;

        [SerializeField] private float distanceToCamera;
        [SerializeField] private float heightDif;

        [SerializeField] private float rotateSensitivity;

        private List<EquipmentPreview> activewPreviews;

        private static bool canDrag = false;

        private void Awake()
        {
            instance = this;
            activewPreviews = new List<EquipmentPreview>();
        }

        private void Start()
        {
            TouchDetector.SwipeDetected += OnInputRecieved;
        }

        private void OnDestroy()
        {
            TouchDetector.SwipeDetected -= OnInputRecieved;
        }

        private void Update()
        {
            // While previews are shown, dragging is allowed only on frames with at least one
            // touch.
            if(activewPreviews.Count > 0)
            canDrag = Input.touchCount > 0;
        }

        public static void Preview(EquipmentPreview objectToView)
        {
            if (objectToView == null)
                return;

            var preview = objectToView.Spawn(PreviewPosition + objectToView.Offset, Quaternion.identity, instance.transform);

            instance.activewPreviews.Add(preview as EquipmentPreview);

            canDrag = true;
        }

        public static void HideAll()
        {
            foreach (var preview in instance.activewPreviews)
            {
                preview.Destroy();
            }

            canDrag = false;
            instance.activewPreviews.Clear();
        }

        private void OnInputRecieved(SwipeData swipe)
        {
            // Only the horizontal part of the swipe direction counts: a swipe from (0,0) to (3,4)
            // normalizes to (0.6,0.8), giving 0.6.
            OnInputRecieved((swipe.EndPosition - swipe.StartPosition).normalized.x);
        }

        private void OnInputRecieved(float value)
        {
            if (canDrag)
                foreach (var item in activewPreviews)
                {
                    item.Rotate(value * rotateSensitivity * Time.deltaTime);
                }
        }
    }
}
