/*
 * Keeps one UIEventsContainer row per event task from TasksDataManager. Rows are created from the
 * _container prefab under _tasksParent when needed and reused on later refreshes. Rows beyond the
 * current task count are hidden rather than destroyed, so they can be shown again when tasks
 * return. Each row reads the sprites and completed text exposed here while drawing.
 */
using System.Collections.Generic;
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace UILogic.Events
{
    public class UIEventsController : ScreenLogicExtension
    {
        [SerializeField] 
        private UIEventsContainer _container;
        
        [SerializeField]
        private Transform _tasksParent;

        [SerializeField] private Sprite _gold;

        [SerializeField] private Sprite _diamonds;

        [SerializeField] private Sprite _skin;
        
        [SerializeField] private PG.LanguageSystem.LanguageData _completedText;

        public Sprite Gold => _gold;

        public Sprite Diamonds => _diamonds;

        public Sprite Skin => _skin;

        public string CompletedText => _completedText.CurrentText;

        private List<UIEventsContainer> _containers;
        
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _containers = new List<UIEventsContainer>();
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            // Loops up to the larger of the task count and the row count. With 3 tasks and 5 rows,
            // rows 0-2 get new data and are shown, and rows 3 and 4 are hidden.
            for (int i = 0; i < TasksDataManager.Instance.EventTasks.Count || i < _containers.Count; i++)
            {
                if (TasksDataManager.Instance.EventTasks.Count > i)
                {
                    if (_containers.Count <= i)
                    {
                        var cont = Instantiate(_container, _tasksParent);
                        cont.Init(this, TasksDataManager.Instance.EventTasks[i]);
                        cont.UpdateUI();
                        _containers.Add(cont);
                        // New rows go after existing children, so row order follows task order.
                        cont.transform.SetAsLastSibling();
                    } 
                    else if (_containers.Count > i)
                    {
                        _containers[i].gameObject.SetActive(true);
                        _containers[i].SetData(TasksDataManager.Instance.EventTasks[i]);
                    }
                }
                else if (_containers.Count > i)
                {
                    _containers[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
