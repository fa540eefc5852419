// Stand-in for the Unity engine's Object and ScriptableObject: names, Instantiate (cloning as Unity's serialization does), Destroy, FindObjectOfType, and a destroyed object equal to null.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value ?? ""; }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Instantiate(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            PlayerLoop.QueueDestroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var component in PlayerLoop.Components)
                if (component is T found && !component.destroyed && component.gameObject.IsLive) return found;
            return null;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        internal static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable is called here, unlike Unity's CreateInstance, which calls
            // both.
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillSerializedNulls(instance);
            return instance;
        }
    }
}
