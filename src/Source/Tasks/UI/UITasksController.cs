/*
 * Keeps a list of task cards in step with the task manager's available daily tasks and supplies
 * the reward sprites the cards use. Init creates the empty pool and builds it at once. UpdateUI
 * walks as far as the longer of the task list and the card list. Each task gets either a pooled
 * card, activated and refilled, or a new card, and leftover cards are deactivated.
 */
using System.Collections.Generic;
using Synovik.Core;
using Synovik.Meta.Data;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.DayTasks;
using UIC;
using UnityEngine;


namespace UILogic
{
    public class UITasksController : ScreenLogicExtension
    {
        [SerializeField] private UITaskContainer _container;
        [SerializeField] private Transform _tasksParent;
        [SerializeField] private Sprite _gold;
        [SerializeField] private Sprite _diamonds;
        [SerializeField] private Sprite _skin;

        public Sprite Gold => _gold;
        public Sprite Skin => _skin;
        public Sprite Diamonds => _diamonds;
        
        
        private List<UITaskContainer> _containers;
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _containers = new List<UITaskContainer>();
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            
            // Runs to the larger of the two counts; with 2 tasks and 4 cards, cards 0 and 1 are
            // filled and cards 2 and 3 are hidden.
            for (int i = 0;
                i < ManagerSingleton<TasksDataManager>.Instance.AvailableDayTasks.Count || i < _containers.Count;
                i++)
            {
                if (ManagerSingleton<TasksDataManager>.Instance.AvailableDayTasks.Count > i)
                {

                    if (_containers.Count <= i)
                    {
                        var newCont = Instantiate(_container, _tasksParent);
                        newCont.Init(this, ManagerSingleton<TasksDataManager>.Instance.AvailableDayTasks[i]);
                        // Init already ends in UpdateUI, so this refreshes the new card a second
                        // time.
                        newCont.UpdateUI();
                        _containers.Add(newCont);
                        newCont.transform.SetAsLastSibling();
                        
                    }
                    else if (_containers.Count > i)
                    {
                        _containers[i].gameObject.SetActive(true);
                        _containers[i].SetData(ManagerSingleton<TasksDataManager>.Instance.AvailableDayTasks[i]);
                    }
                }
                else
                {
                    if (_containers.Count > i)
                    {
                        // Deactivated cards stay in the pool and are activated again when more
                        // tasks appear.
                        _containers[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
