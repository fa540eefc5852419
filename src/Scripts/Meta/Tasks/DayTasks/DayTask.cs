/*
 * Tracks a daily task as the growth of a live statistic from the value captured at creation, and
 * restores its definition from MetaEntityManager by saved ID.
 */
using System;
using System.Runtime.Serialization;
using Synovik.Meta.Equipment;
using PG.StandardExtensions;

namespace Synovik.Meta.Tasks.DayTasks
{
    [Serializable]
    public class DayTask : Task
    {
        public DayTaskInfo DayTaskData => _taskData as DayTaskInfo;

        /// <summary>
        /// The live value minus the base's startingValue and progressDiff: with 150, 120 and 0, the
        /// progress is 30.
        /// </summary>
        public override int TaskProgress => _taskData.CurrentProgress() - startingValue - progressDiff;

        public DayTask(DayTaskInfo data) : base(data, data.CurrentProgress())
        {
        }

        protected DayTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _taskData = MetaEntityManager.Instance.DayTasksData[info.GetValue<int>("DayTaskID", 0)];
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DayTaskID", _taskData.InfoID);
            base.GetObjectData(info, context);
        }
    }
}
