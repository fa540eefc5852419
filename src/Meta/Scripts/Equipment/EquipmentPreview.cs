/*
 * A pooled preview model that reports where it should sit relative to the preview point and can be
 * spun around the vertical axis. Each time it is enabled it fires its event and restores its
 * starting yaw.
 */
using PG.StandardExtensions;
using PG.ObjectPooling;
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Events;

namespace Synovik.Meta.Equipment
{
    public class EquipmentPreview : PoolableObject
    {
        [SerializeField] private float cameraDistance;
        [SerializeField] private float cameraHeight;
        [SerializeField] private float cameraSide;
        [SerializeField] private Transform rotationalObject;

        [SerializeField] private UnityEvent onEnablEvent;

        private float defaultRotation;

        public Vector3 Offset => transform.forward * cameraDistance + transform.up * cameraHeight + transform.right * cameraSide;

        private void Awake()
        {
            // Captured once in Awake, so every re-enable of a pooled instance turns it back to the
            // yaw it had when first created.
            defaultRotation = rotationalObject != null ? rotationalObject.rotation.eulerAngles.y : 0;
        }

        private void OnEnable()
        {
            onEnablEvent.Invoke();

            if (rotationalObject != null)
                rotationalObject.rotation = Quaternion.Euler(rotationalObject.rotation.eulerAngles.SetY(defaultRotation));
        }

        public void Rotate(float angle)
        {
            if (rotationalObject != null)
                rotationalObject.RotateAround(rotationalObject.transform.position, Vector3.up, angle);
        }

    }
}
