// Stand-in for Unity's UnityEngine.Events and UnityEngine.EventSystems: events that keep listeners and invoke them, pointer/submit handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _calls;

        protected void AddCall(Delegate call)
        {
            if (call == null) return;
            (_calls ??= new List<Delegate>()).Add(call);
        }

        protected Delegate[] Calls()
        {
            return _calls == null ? Array.Empty<Delegate>() : _calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (var call in Calls()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls()) ((UnityAction<T0>)call)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's event data keeps a reference to it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour { }
}
