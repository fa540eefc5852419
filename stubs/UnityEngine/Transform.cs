// Stand-in for the Unity engine's Transform and RectTransform: local and world position, rotation and scale through the parent chain, parent and children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get => parentTransform is null ? localPositionValue : parentTransform.TransformPoint(localPositionValue);
            set => localPositionValue = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotationValue : parentTransform.rotation * localRotationValue;
            set => localRotationValue = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parentTransform is null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t is not null; t = t.parentTransform)
            {
                if (t == (object)this)
                {
                    Debug.LogError("Can't set the parent of '" + name + "' to itself or one of its children.");
                    return;
                }
            }
            bool wasLive = gameObject.IsLive;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScaleValue = parent is null ? worldScale : DivideScale(worldScale, parent.lossyScale);
            }
            PlayerLoop.ActiveStateChanged(gameObject, wasLive);
        }

        internal void SetParentRaw(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetAsLastSibling()
        {
            // A root transform keeps its place because roots have no sibling list here; in Unity,
            // this also moves a root object to the end of the scene's root order.
            if (parentTransform is null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t is not null; t = t.parentTransform)
                point = t.localRotationValue * Vector3.Scale(t.localScaleValue, point) + t.localPositionValue;
            return point;
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform is not null) point = parentTransform.InverseTransformPoint(point);
            return DivideScale(Quaternion.Inverse(localRotationValue) * (point - localPositionValue), localScaleValue);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion delta = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotationValue = localRotationValue * delta;
            else rotation = delta * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion delta = Quaternion.AngleAxis(angle, axis);
            position = point + delta * (position - point);
            rotation = delta * rotation;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        private static Vector3 DivideScale(Vector3 v, Vector3 scale) =>
            new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);

        internal virtual void CopyLocalFrom(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        internal void TakePlaceOf(Transform old)
        {
            CopyLocalFrom(old);
            if (old.parentTransform is not null)
            {
                parentTransform = old.parentTransform;
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
            old.children.Clear();
            old.parentTransform = null;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// The rect is always centred on the transform and sized only by sizeDelta; in Unity, rect
        /// also depends on the anchors, the pivot and the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            if (source is RectTransform rectSource)
            {
                sizeDelta = rectSource.sizeDelta;
            }
        }
    }
}
