// Stand-in for Unity UI Extensions' HorizontalScrollSnap: holds the current page; changing page raises the page-changed event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int> { }

        [SerializeField] private SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get => m_OnSelectionPageChangedEvent;
            set => m_OnSelectionPageChangedEvent = value;
        }

        public int CurrentPage { get; internal set; }

        public void ChangePage(int page)
        {
            CurrentPage = page;
            m_OnSelectionPageChangedEvent.Invoke(page);
        }
    }
}
