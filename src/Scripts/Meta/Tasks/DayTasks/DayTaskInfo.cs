/*
 * Day-task definition asset that adds a per-asset prize currency and an optional event link; the
 * event ID field appears in the inspector only when isEventTask is set.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Meta.Tasks.DayTasks
{
    [CreateAssetMenu(fileName = "DayTaskData", menuName = "Synovik/Tasks/Day task data")]
    public class DayTaskInfo : TaskInfo
    {
        [SerializeField] private bool isEventTask;
        [SerializeField, ShowIf(nameof(isEventTask))] private int eventID;
        [SerializeField] private PrizeType prizeCurrency;

        public override PrizeType PrizeCurrency => prizeCurrency;
        public bool IsEventTask => isEventTask;
        public int EventId => eventID;

        public DayTask GetInstance() => new DayTask(this);
    }
}
