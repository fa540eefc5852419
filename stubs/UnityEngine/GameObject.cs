// Stand-in for the Unity engine's GameObject: components, activation (Awake/OnEnable/OnDisable as the hierarchy's active state changes), layer and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool isAssetRoot;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            Attach(transformComponent);
            PlayerLoop.GameObjects.Add(this);
        }

        public Transform transform => transformComponent;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others; Physics shifts 1 by this value when it tests layer masks.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transformComponent.parent is null || transformComponent.parent.gameObject.activeInHierarchy);

        internal bool IsAsset
        {
            get
            {
                Transform t = transformComponent;
                while (t.parent is not null) t = t.parent;
                return t.gameObject.isAssetRoot;
            }
        }

        internal bool IsLive => !destroyed && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasLive = IsLive;
            active = value;
            PlayerLoop.ActiveStateChanged(this, wasLive);
        }

        internal void SetActiveRaw(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);

            if (componentType == typeof(Transform)) return transformComponent;
            if (componentType == typeof(RectTransform))
            {
                var rect = transformComponent as RectTransform;
                if (rect is null)
                {
                    rect = new RectTransform();
                    rect.TakePlaceOf(transformComponent);
                    components[components.IndexOf(transformComponent)] = rect;
                    PlayerLoop.Components[PlayerLoop.Components.IndexOf(transformComponent)] = rect;
                    rect.gameObjectRef = this;
                    transformComponent = rect;
                }
                return rect;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillSerializedNulls(component);
            Attach(component);
            if (component is Behaviour behaviour && IsLive) PlayerLoop.AwakeAndEnable(behaviour);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObjectRef = this;
            components.Add(component);
            PlayerLoop.Components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found) return found;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var component in components)
                if (component is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var component in go.components)
                if (component is T t) found.Add(t);
            foreach (var child in go.transformComponent.children) CollectInChildren(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformComponent; t is not null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (destroyed || !activeInHierarchy) return;
            bool received = false;
            foreach (var component in components.ToArray())
            {
                if (!(component is MonoBehaviour) || component.destroyed) continue;
                MethodInfo method = PlayerLoop.FindMethod(component.GetType(), methodName, value != null ? value.GetType() : null);
                if (method == null) continue;
                received = true;
                PlayerLoop.Call(component, method, value);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
