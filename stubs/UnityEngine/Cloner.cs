// Stand-in for the Unity engine's Instantiate: copies a hierarchy and its components' serialized fields as Unity's serialization does, pointing references inside the hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(asset.GetType());
                CopyFields(asset, copy, map);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component component && !(component is Transform)) CopyFields(component, pair.Value, map);

            Transform transform = root.transform;
            if (position.HasValue)
            {
                transform.SetParentRaw(parent);
                transform.position = position.Value;
                transform.rotation = rotation.Value;
            }
            else if (parent is not null)
            {
                transform.SetParentRaw(parent);
                if (worldSpace)
                {
                    transform.position = source.transform.position;
                    transform.rotation = source.transform.rotation;
                }
            }
            else
            {
                transform.localPosition = source.transform.position;
                transform.localRotation = source.transform.rotation;
            }
            if (root.IsLive) PlayerLoop.Activate(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            if (source.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            go.transform.CopyLocalFrom(source.transform);
            go.SetActiveRaw(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour) ((Behaviour)copy).enabledFlag = behaviour.enabledFlag;
                go.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
                if (TryCopy(field.GetValue(source), field.FieldType, map, 0, out object value)) field.SetValue(target, value);
        }

        internal static void FillSerializedNulls(object target)
        {
            var map = new Dictionary<Object, Object>();
            foreach (FieldInfo field in SerializedFields(target.GetType()))
                if (!typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(target) == null && TryCopy(null, field.FieldType, map, 0, out object value))
                    field.SetValue(target, value);
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && !PlayerLoop.IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false) || t.Assembly == engineAssembly) fields.Add(field);
                }
            }
            return serializedFields[type] = fields.ToArray();
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive) return type != typeof(IntPtr) && type != typeof(UIntPtr);
            if (type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsAbstract || type.IsInterface || type.IsPointer || type.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.Assembly != engineAssembly && type.Namespace != null && type.Namespace.StartsWith("System")) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object reference && map.TryGetValue(reference, out Object clone)) result = clone;
                return true;
            }
            if (type == typeof(string))
            {
                result = value ?? "";
                return true;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                if (ElementType(element) != null || !IsSerializable(element)) return false;
                var items = new List<object>();
                if (value is IEnumerable enumerable)
                    foreach (object item in enumerable)
                        if (TryCopy(item, element, map, depth + 1, out object copied)) items.Add(copied);
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    result = array;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items) list.Add(item);
                    result = list;
                }
                return true;
            }
            if (!IsSerializable(type)) return false;
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == engineAssembly)) return true;
            if (value == null)
            {
                result = depth < MaxDepth && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : null;
                return true;
            }
            if (depth >= MaxDepth)
            {
                result = type.IsValueType ? value : null;
                return true;
            }
            object target = type.IsValueType ? value : CreateInstance(type);
            foreach (FieldInfo field in SerializedFields(type))
                if (TryCopy(field.GetValue(value), field.FieldType, map, depth + 1, out object fieldValue)) field.SetValue(target, fieldValue);
            result = target;
            return true;
        }

        private static object CreateInstance(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
    }
}
