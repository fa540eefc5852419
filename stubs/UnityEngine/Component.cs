// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: component lookup, enabled (OnEnable/OnDisable), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObjectRef.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awakened;
        internal bool started;
        internal bool enabledState;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (destroyed || gameObjectRef is null) return;
                if (value && awakened && !enabledState && gameObjectRef.IsLive) PlayerLoop.Enable(this);
                else if (!value && enabledState) PlayerLoop.Disable(this);
            }
        }

        public bool isActiveAndEnabled => enabledState && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!PlayerLoop.CanStartCoroutine(this)) return null;
            MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName, value?.GetType());
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return PlayerLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => PlayerLoop.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopCoroutines(this, c => routine != null && c.routine == routine);
        public void StopCoroutine(string methodName) => PlayerLoop.StopCoroutines(this, c => c.methodName == methodName);

        public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelInvokes(this, methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal PlayerLoop.Wait wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal object waitingOn;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity derives this from CustomYieldInstruction, which is an IEnumerator; here it is a plain
    /// YieldInstruction that the player loop recognises by its type.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
