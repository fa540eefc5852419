// Stand-in for the Unity engine's player loop: message methods found by name, activation, Start/Update/LateUpdate, coroutines, Invoke and delayed Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal enum Wait { Frame, Seconds, Realtime, EndOfFrame, Coroutine, Operation }

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public float repeatRate;
            public bool repeating;
            public bool cancelled;
        }

        private sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        private const double TimeEpsilon = 1e-5;
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        private static readonly List<(AsyncOperation operation, Action build)> pendingLoads = new List<(AsyncOperation, Action)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        #region Messages

        internal static MethodInfo FindMethod(Type type, string name, Type argumentType)
        {
            var key = (type, name, argumentType);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(InstanceMembers))
                {
                    if (method.Name != name || method.ContainsGenericParameters) continue;
                    ParameterInfo[] parameters = method.GetParameters();
                    bool fits = parameters.Length == 0 || (parameters.Length == 1 && (argumentType == null
                        ? !parameters[0].ParameterType.IsValueType
                        : parameters[0].ParameterType.IsAssignableFrom(argumentType)));
                    if (!fits) continue;
                    if (found == null || (parameters.Length == 1) == (argumentType != null)) found = method;
                }
            }
            methods[key] = found;
            return found;
        }

        internal static bool IsEngineBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
            || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(object);

        internal static void Call(Object target, MethodInfo method, object argument)
        {
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e, target);
            }
        }

        internal static void Send(Component target, string message, object argument = null)
        {
            MethodInfo method = FindMethod(target.GetType(), message, argument?.GetType());
            if (method != null) Call(target, method, argument);
        }

        internal static void Broadcast(string message, object argument = null)
        {
            foreach (Component component in Components.ToArray())
                if (component is Behaviour && !component.destroyed && component.gameObject.IsLive) Send(component, message, argument);
        }

        #endregion

        #region Activation and destruction

        internal static void AwakeAndEnable(Behaviour behaviour)
        {
            if (!behaviour.awakened)
            {
                behaviour.awakened = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enabledState && !behaviour.destroyed && behaviour.gameObject.IsLive) Enable(behaviour);
        }

        internal static void Enable(Behaviour behaviour)
        {
            behaviour.enabledState = true;
            Send(behaviour, "OnEnable");
        }

        internal static void Disable(Behaviour behaviour)
        {
            behaviour.enabledState = false;
            Send(behaviour, "OnDisable");
        }

        internal static void ActiveStateChanged(GameObject go, bool wasLive)
        {
            bool isLive = go.IsLive;
            if (!wasLive && isLive) Activate(go);
            else if (wasLive && !isLive) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (!go.IsLive) return;
                if (component is Behaviour behaviour && !behaviour.destroyed) AwakeAndEnable(behaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (go.IsLive && child.gameObject.activeSelf) Activate(child.gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is Behaviour behaviour && behaviour.enabledState) Disable(behaviour);
                if (component is MonoBehaviour owner) StopCoroutines(owner, c => true);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void QueueDestroy(Object target, float delay) =>
            destroys.Add(new PendingDestroy { target = target, due = delay > 0f ? Time.timeAsDouble + delay : double.NegativeInfinity });

        private static void ProcessDestroys()
        {
            while (true)
            {
                PendingDestroy next = destroys.Find(d => d.due <= Time.timeAsDouble + TimeEpsilon);
                if (next == null) return;
                destroys.Remove(next);
                DestroyNow(next.target);
            }
        }

        private static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed) return;
            switch (target)
            {
                case GameObject go:
                    if (go.IsLive) Deactivate(go);
                    CallOnDestroy(go);
                    go.transform.SetParentRaw(null);
                    MarkDestroyed(go);
                    break;
                case Transform transform:
                    Debug.LogError("Can't destroy Transform component of '" + transform.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component component:
                    if (component is Behaviour behaviour)
                    {
                        if (behaviour.enabledState) Disable(behaviour);
                        if (behaviour.awakened) Send(behaviour, "OnDestroy");
                    }
                    Remove(component);
                    break;
                default:
                    // Only flagged: Unity would also call OnDestroy on a destroyed
                    // ScriptableObject, which this case never sends.
                    target.destroyed = true;
                    break;
            }
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                if (component is Behaviour behaviour && behaviour.awakened && !behaviour.destroyed) Send(behaviour, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component component in go.components.ToArray()) Remove(component);
            go.destroyed = true;
            GameObjects.Remove(go);
        }

        private static void Remove(Component component)
        {
            if (component is MonoBehaviour owner)
            {
                StopCoroutines(owner, c => true);
                CancelInvokes(owner, null);
            }
            component.gameObject.components.Remove(component);
            Components.Remove(component);
            component.destroyed = true;
        }

        #endregion

        #region Coroutines

        internal static bool CanStartCoroutine(MonoBehaviour owner)
        {
            if (!owner.destroyed && owner.gameObject.IsLive) return true;
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!CanStartCoroutine(owner)) return null;
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.owner == (object)owner && !coroutine.done && match(coroutine)) coroutine.done = true;
        }

        private static void Step(Coroutine coroutine)
        {
            if (coroutine.done) return;
            bool running;
            try
            {
                running = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, coroutine.owner);
                running = false;
            }
            if (coroutine.done) return;
            if (!running)
            {
                coroutine.done = true;
                foreach (Coroutine waiter in coroutine.waiters.ToArray())
                    if (waiter.waitingOn == coroutine) Step(waiter);
                coroutine.waiters.Clear();
                return;
            }
            coroutine.yieldFrame = Time.frameCount;
            coroutine.waitingOn = null;
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    coroutine.wait = Wait.Seconds;
                    coroutine.resumeAt = Time.timeAsDouble + wait.seconds;
                    break;
                case WaitForSecondsRealtime wait:
                    coroutine.wait = Wait.Realtime;
                    coroutine.resumeAt = Time.unscaledTimeAsDouble + wait.waitTime;
                    break;
                case WaitForEndOfFrame _:
                    coroutine.wait = Wait.EndOfFrame;
                    break;
                case AsyncOperation operation:
                    coroutine.wait = Wait.Operation;
                    coroutine.waitingOn = operation;
                    break;
                case Coroutine inner:
                    WaitFor(coroutine, inner);
                    break;
                case IEnumerator nested:
                    WaitFor(coroutine, StartCoroutine(coroutine.owner, nested, null));
                    break;
                default:
                    coroutine.wait = Wait.Frame;
                    break;
            }
        }

        private static void WaitFor(Coroutine coroutine, Coroutine inner)
        {
            if (inner == null)
            {
                coroutine.wait = Wait.Frame;
                return;
            }
            if (inner.done && !coroutine.done)
            {
                Step(coroutine);
                return;
            }
            coroutine.wait = Wait.Coroutine;
            coroutine.waitingOn = inner;
            inner.waiters.Add(coroutine);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done) continue;
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.IsLive)
                {
                    coroutine.done = true;
                    continue;
                }
                bool later = Time.frameCount > coroutine.yieldFrame;
                bool ready = endOfFrame ? coroutine.wait == Wait.EndOfFrame : coroutine.wait switch
                {
                    Wait.Frame => later,
                    Wait.Seconds => later && Time.timeAsDouble + TimeEpsilon >= coroutine.resumeAt,
                    Wait.Realtime => later && Time.unscaledTimeAsDouble + TimeEpsilon >= coroutine.resumeAt,
                    Wait.Operation => ((AsyncOperation)coroutine.waitingOn).isDone,
                    Wait.Coroutine => ((Coroutine)coroutine.waitingOn).done,
                    _ => false
                };
                if (ready) Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate) =>
            invocations.Add(new Invocation
            {
                owner = owner, methodName = methodName, due = Time.timeAsDouble + time,
                repeatRate = repeatRate, repeating = repeatRate >= 0f
            });

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (Invocation invocation in invocations)
                if (invocation.owner == (object)owner && (methodName == null || invocation.methodName == methodName)) invocation.cancelled = true;
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.cancelled || Time.timeAsDouble + TimeEpsilon < invocation.due) continue;
                if (invocation.owner.destroyed)
                {
                    invocation.cancelled = true;
                    continue;
                }
                if (invocation.repeating) invocation.due += invocation.repeatRate;
                else invocation.cancelled = true;
                MethodInfo method = FindMethod(invocation.owner.GetType(), invocation.methodName, null);
                if (method == null || method.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.methodName + " couldn't be called.");
                else
                    Call(invocation.owner, method, null);
            }
            invocations.RemoveAll(i => i.cancelled);
        }

        #endregion

        #region Frame and scenes

        internal static AsyncOperation LoadScene(string sceneName, bool async)
        {
            if (!SceneBuilders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var operation = new AsyncOperation();
            if (async)
            {
                pendingLoads.Add((operation, build));
                return operation;
            }
            build();
            operation.Complete();
            return operation;
        }

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var (operation, build) in loads)
            {
                build();
                operation.Complete();
            }
            foreach (Component component in Components.ToArray())
            {
                if (component is Behaviour behaviour && !behaviour.started && behaviour.enabledState && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // No FixedUpdate or OnGUI calls and no physics step happen in this frame, unlike
            // Unity's loop.
            RunStarted("Update");
            RunCoroutines(false);
            RunInvokes();
            RunStarted("LateUpdate");
            RunCoroutines(true);
            // Pending destroys run after the end-of-frame coroutines here, while Unity finishes
            // destruction before rendering and so before WaitForEndOfFrame resumes; an object
            // destroyed during this frame can still run its end-of-frame coroutine step.
            ProcessDestroys();
            Input.EndFrame();
        }

        private static void RunStarted(string message)
        {
            foreach (Component component in Components.ToArray())
                if (component is Behaviour behaviour && behaviour.started && behaviour.enabledState && !behaviour.destroyed) Send(behaviour, message);
        }

        internal static void Reset()
        {
            foreach (GameObject go in GameObjects) go.destroyed = true;
            foreach (Component component in Components) component.destroyed = true;
            GameObjects.Clear();
            Components.Clear();
            SceneBuilders.Clear();
            pendingLoads.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroys.Clear();
        }

        #endregion
    }
}
