using UnityEngine;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using Random = UnityEngine.Random;
using Synovik.Meta.Tasks.Achievements;
using Synovik.Meta.Tasks.DayTasks;
using PG.Timespan;
using PG;
using PG.StandardExtensions;
using Synovik.Meta.Tasks;

namespace Synovik.Meta.Data
{
    /// <summary>
    /// Owns achievements, the rotating day tasks and the current event's tasks. Achievements are
    /// topped up from the entity data after loading.
    /// </summary>
    [Serializable]
    public class TasksDataManager : ManagerSingleton<TasksDataManager>, ISerializable
    {
        private const int DayTasksCount = 4;
        /// <summary>
        /// 60 * 60 * 24 = 86400, the Timespan length after which the day task list is rebuilt.
        /// </summary>
        private const int DayTasksUpdateTime = 60 * 60 * 24;
        private const int CurrentEventID = 1;
        /// <summary>
        /// A saved tasksVersion different from this rebuilds the day tasks on load. Changing it
        /// discards every saved day task list.
        /// </summary>
        private const int CurrentTasksVersion = 0;


        /// <summary>
        /// List for all achievements in current versiion of the game
        /// </summary>
        public readonly List<Achievement> AvailableAchievements;
        /// <summary>
        /// List for all id's of events which had been completed by the user
        /// </summary>
        List<int> CompletedEvents;

        int tasksVersion;
        /// <summary>
        /// Unique achievements a player can see and currently work with them
        /// </summary>
        public List<Achievement> ViewableAchievements => AvailableAchievements.Where(achievement => achievement.AchievementData.IsActive).ToList();
        Timespan dayTasksTimespan;
        List<DayTask> dayTasks;
        /// <summary>
        /// Actual list of daily tasks
        /// </summary>
        public List<DayTask> AvailableDayTasks
        {
            get
            {
                // A read after expiry rebuilds the list and restarts the timer, so two reads can
                // return different tasks.
                if (dayTasksTimespan.IsElapsed)
                    UpdateDayTaskList();
                return dayTasks;
            }
            private set
            {
                // After expiry the assigned list is dropped and a fresh one is generated instead.
                if (dayTasksTimespan.IsElapsed)
                    UpdateDayTaskList();
                else
                    dayTasks = value;
            }
        }
        List<DayTask> eventTasks;
        /// <summary>
        /// List of tasks which connected with the current event
        /// </summary>
        public List<DayTask> EventTasks
        {
            get
            {
                // Every read syncs the list with the event data and may allocate new tasks.
                TryUpdateEVentTasks();
                return eventTasks;
            }
        }
        /// <summary>
        /// Count of the current event tasks which had been ended but not attached with the rewards
        /// </summary>
        public int EventTasksCompleted => EventTasks.Count(task => !task.IsHasReward && task.CurrentLevel == task.MaxLevel);
        /// <summary>
        /// Total count of the current events tasks
        /// </summary>
        public int EventTasskTotal => EventTasks.Count;
        /// <summary>
        /// Can currently working event give rewards
        /// </summary>
        public bool CanGetRewardForCurrentEvent => EventTasksCompleted == EventTasskTotal && (!CompletedEvents.Contains(CurrentEventID));
        /// <summary>
        /// Update list of day tasks
        /// </summary>
        private void UpdateDayTaskList()
        {
            // The timer restarts first, so the new list gets a full period.
            UpdateDayTasksTime();
            ///
            /// if there are not enough task classes in the info manager, we take as many as there are
            ///
            int size = Mathf.Min(MetaEntityManager.Instance.DayTasksData.Values.Where(info=>!info.IsEventTask && info.IsActive).Select(info => info.TaskClass).Distinct().Count(), DayTasksCount);
            
            // Emptied before the loop because GenerateDayTask excludes IDs and classes already in
            // dayTasks. The size cap keeps the pool from running out: 3 distinct classes give 3
            // tasks, 6 give 4.
            dayTasks = new List<DayTask>();
            /// 
            /// define tasks with only unique classes in it-self
            /// 
            for (int i = 0; i < size; i++)
                dayTasks.Add(GenerateDayTask());
            // Stamps the list as current, so the version check on load keeps it.
            tasksVersion = CurrentTasksVersion;
        }
		/// <summary>
		/// Picks a random active non-event task whose ID and class are not in dayTasks yet, so the
		/// pool must be non-empty. When replacing a position, the outgoing task is still in the
		/// list, so its class is excluded too.
		/// </summary>
		private DayTask GenerateDayTask()
		{
			// These queries are lazy and are evaluated by ToArray below, against dayTasks as it is
			// at that moment.
			var dayTasksIDs = dayTasks.Select(dayTask => dayTask.DayTaskData.InfoID);
            var dayTasksTypes = dayTasks.Select(dayTask => dayTask.DayTaskData.TaskClass);
            var vaiableDayTasksInfo = MetaEntityManager.Instance.DayTasksData
                                                .Where(pair =>!dayTasksIDs.Contains(pair.Key) && (!pair.Value.IsEventTask) && pair.Value.IsActive && (!dayTasksTypes.Contains(pair.Value.TaskClass))).Select(pair => pair.Key).ToArray();
            
			/// Generate random number
			int randomIndex = Random.Range(0, vaiableDayTasksInfo.Length);

			// Generate task
			return MetaEntityManager.Instance.DayTasksData[vaiableDayTasksInfo[randomIndex]].GetInstance();
		}
        /// <summary>
        /// Trigger time to update day tasks
        /// </summary>
        private void UpdateDayTasksTime()
        {
            dayTasksTimespan = new Timespan(DayTasksUpdateTime);

            dayTasksTimespan.StartExecute();
        }
        /// <summary>
        /// Try Update Event Tasks after changing current event
        /// </summary>
        private void TryUpdateEVentTasks()
        {
            if (null == eventTasks)
                eventTasks = new List<DayTask>();
            // Only the first task's EventId is checked, so the list is taken to hold one event. A
            // change of event discards all progress.
            if (eventTasks.Count > 0 && eventTasks[0].DayTaskData.EventId != CurrentEventID )
                eventTasks = new List<DayTask>();

            // Tasks already present keep their progress. Only task infos missing by ID are added.
            var existingIDs = eventTasks.Select(task => task.DayTaskData.InfoID).ToList();

            foreach (var taskInfo in MetaEntityManager.Instance.DayTasksData.Values.Where(info=>info.IsEventTask && info.EventId == CurrentEventID && !existingIDs.Contains(info.InfoID)).ToList())
                eventTasks.Add(taskInfo.GetInstance());
        }
        /// <summary>
        /// If Can one day tasks now be changed
        /// </summary>
        public bool CanDayTaskBeChanged(int position)
        {
            // Only the index range is checked.
            if (position < 0 || position >= dayTasks.Count)
                return false;
            return true;
        }
        /// <summary>
        /// Generate new task for the position with the new level
        /// </summary>
        public void ChangeDayTaskAtPosition(int position)
        {
            /// Checking if the position is valid
            if (!CanDayTaskBeChanged(position))
                return;
            /// Changing current task with the new one
            dayTasks[position] = GenerateDayTask();
        }
        /// <summary>
        /// Set current event as completed
        /// </summary>
        public void SetCurrentEventAsCompleted()
        {
            // The guard keeps the event ID from being added twice.
            if (!CanGetRewardForCurrentEvent)
                return;
            CompletedEvents.Add(CurrentEventID);
        }
        /// <summary>
        /// Update Achievements list
        /// </summary>
        public void UpdateAchievementList()
        {
            // Null entries are skipped when collecting IDs. Achievements are only added, never
            // removed.
            var existingIDs = AvailableAchievements.Where(achievement => achievement != null).Select(achievement => achievement.AchievementData.InfoID).ToList();
            foreach (var info in MetaEntityManager.Instance.AchievementData)
                if (!existingIDs.Contains(info.Key))
                    AvailableAchievements.Add(info.Value.GetInstance());
        }
		public float RemainingDayTasksTime => dayTasksTimespan.RemainTime;
        public TasksDataManager() : this(true) { }
        /// <summary>
        /// With false, dayTasks and the timer stay unset until something builds them.
        /// </summary>
        public TasksDataManager(bool updateLists = true)
        {
            AvailableAchievements = new List<Achievement>();
            CompletedEvents = new List<int>();
            if (updateLists)
            {
                UpdateAchievementList();
                UpdateDayTaskList();
            }
        }

        private TasksDataManager(SerializationInfo info, StreamingContext context)
        {
            Load(this);

            Debug.Log("DayTasks");

            // Restored before AvailableDayTasks is assigned, because that setter checks whether
            // the timer has expired.
            dayTasksTimespan = info.GetValue("Timespan", new Timespan(0));
            dayTasksTimespan.ContinueExecute();
            // The as-cast yields null if the stored value has another type.
            AvailableAchievements = info.GetValue("Achievements", typeof(List<Achievement>)) as List<Achievement>;
            AvailableDayTasks = info.GetValue("DayTasks", new List<DayTask>());
            eventTasks = info.GetValue("EventTasks", new List<DayTask>());
            CompletedEvents = info.GetValue("CompletedEvents", new List<int>());
            // Read after the day tasks, because the setter may rebuild and stamp the version. The
            // -1 fallback never matches, so it forces a rebuild.
            tasksVersion = info.GetValue("tasksVersion", -1);
            if (tasksVersion != CurrentTasksVersion)
            {
                UpdateDayTaskList();
            }
        }

        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Achievements", AvailableAchievements);
            // Reads through the property, so an expired list is regenerated before it is saved.
            info.AddValue("DayTasks", AvailableDayTasks);
            info.AddValue("Timespan", dayTasksTimespan);
            info.AddValue("EventTasks", eventTasks);
            info.AddValue("CompletedEvents", CompletedEvents);
            info.AddValue("tasksVersion", tasksVersion);
        }

        /// <summary>
        /// Runs after the whole object graph is deserialized, when achievement data in the loaded
        /// list can be read. New achievement infos are then added to older saves.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            UpdateAchievementList();
        }
    }
}
