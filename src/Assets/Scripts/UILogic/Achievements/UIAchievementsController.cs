/*
 * Keeps one UIAchievementsContainer row for each viewable achievement in the task data manager,
 * all under a shared parent. Rows are created from the prefab only when needed and are reused
 * across refreshes. Rows that are no longer needed are hidden rather than destroyed. The
 * controller also exposes the currency sprites that the rows read when drawing.
 */
using System.Collections.Generic;
using Synovik.Meta.Data;
using Synovik.Meta.Tasks.Achievements;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UIAchievementsController : ScreenLogicExtension
    {
        [SerializeField] private UIAchievementsContainer _container;
        [SerializeField] private Transform _tasksParent;
        [SerializeField] private Sprite _gold;
        public Sprite Gold => _gold;
        [SerializeField] private Sprite _diamonds;
        public Sprite Diamonds => _diamonds;
        [SerializeField] private Sprite _skin;
        public Sprite Skin => _skin;
        private List<UIAchievementsContainer> _containers;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // The list must exist before UpdateUI runs, because UpdateUI indexes into it.
            _containers = new List<UIAchievementsContainer>();
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // The loop runs to the larger of the two counts, so every row is rebound, created or
            // hidden. With 3 achievements and 5 rows, rows 0–2 are rebound and rows 3–4 are
            // hidden. With 5 achievements and 3 rows, rows 0–2 are rebound and rows 3–4 are
            // created.
            for (var a = 0; a < ManagerSingleton<TasksDataManager>.Instance.ViewableAchievements.Count ||
                            a < _containers.Count; a++)
            {
                if (ManagerSingleton<TasksDataManager>.Instance.ViewableAchievements.Count > a)
                {
                    if (_containers.Count <= a)
                    {
                        var container = Instantiate(_container, _tasksParent);
                        container.Init(this, ManagerSingleton<TasksDataManager>.Instance.ViewableAchievements[a]);
                        container.UpdateUI();
                        // New rows are appended at index a, which keeps _containers aligned with
                        // achievement indexes.
                        _containers.Add(container);
                        container.transform.SetAsLastSibling();
                    }
                    else if (_containers.Count > a)
                    {
                        // The row is reactivated in case an earlier refresh hid it while there
                        // were fewer achievements.
                        _containers[a].gameObject.SetActive(true);
                        _containers[a].SetData(ManagerSingleton<TasksDataManager>.Instance.ViewableAchievements[a]);
                    }
                }
                else if (_containers.Count > a)
                {
                    _containers[a].gameObject.SetActive(false);
                }
            }
        }
    }
}
