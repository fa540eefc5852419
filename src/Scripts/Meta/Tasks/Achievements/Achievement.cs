/*
 * Tracks one achievement against a live game statistic and announces its completion once through
 * the static AchievementCompleted event. On creation, and again when restored from saved data, it
 * subscribes to the StatisticsDataManager event that matches its task type. Each change then
 * compares TaskProgress with Target. Saving writes its definition ID and completion flag, and
 * restoring looks the definition up again in MetaEntityManager, which must already be initialized.
 */
using System;
using System.Runtime.Serialization;
using Synovik.Meta.Data;
using PG.StandardExtensions;

namespace Synovik.Meta.Tasks.Achievements
{
    [Serializable]
    public class Achievement : Task
    {
        /// <summary>
        /// Static, so one subscriber hears completions from every achievement instance.
        /// </summary>
        public static Action<Achievement> AchievementCompleted;

        /// <summary>
        /// Keeps the completion event from firing more than once, and is carried through saving and
        /// loading.
        /// </summary>
        private bool _isCompleted;

        public AchievementInfo AchievementData => _taskData as AchievementInfo;

        /// <summary>
        /// Passes 0 as the base's second argument, where DayTask passes the statistic's current
        /// value.
        /// </summary>
        public Achievement(AchievementInfo data) : base(data, 0)
        {
            AttachEvent();
        }

        /// <summary>
        /// Each of the fifteen TaskType values has a case. The default throws
        /// ArgumentOutOfRangeException for a value outside the enum, so a new TaskType needs a case
        /// here as well as in TaskInfo.CurrentProgress.
        /// </summary>
        private void AttachEvent()
        {
            switch (_taskData.TaskClass)
            {
                case TaskInfo.TaskType.ZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.NormalZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.NormalZombiesKilledEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.PatrollingZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.PatrollingZombiesKilledEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ShieldedZombiesKilled:
                    ManagerSingleton<StatisticsDataManager>.Instance.ShieldZombiesKilledEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ZombiesKilledBySwipe:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySwipeEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ZombiesKilledByJump:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledByJumpEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ZombiesKilledBySlide:
                    ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySlideEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.ObstaclesDestroyed:
                    ManagerSingleton<StatisticsDataManager>.Instance.ObstaclesDestroyedEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.DistancePassed:
                    ManagerSingleton<StatisticsDataManager>.Instance.DistancePassedEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.CoinsCollected:
                    ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollectedEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.RatingCollected:
                    ManagerSingleton<StatisticsDataManager>.Instance.RatingCollectedEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.BoostersFound:
                    ManagerSingleton<StatisticsDataManager>.Instance.BoostersFoundEvent += OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.BoostersActivated:
                    ManagerSingleton<StatisticsDataManager>.Instance.BoostersActivatedEvent +=
                        OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.AdsWatched:
                    ManagerSingleton<StatisticsDataManager>.Instance.AdsWatchedEvent += OnAchievementProgressChanged;
                    break;
                case TaskInfo.TaskType.DiamondsCollected:
                    ManagerSingleton<StatisticsDataManager>.Instance.DiamondsCollectedEvent +=
                        OnAchievementProgressChanged;
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// The event argument is not used; progress comes from the base TaskProgress, so the check
        /// follows whatever that property computes.
        /// </summary>
        private void OnAchievementProgressChanged(int currentProgress)
        {
            if (TaskProgress >= Target && !_isCompleted)
            {
                AchievementCompleted?.Invoke(this);
                _isCompleted = true;
            }
        }

        /// <summary>
        /// Restores the definition by its saved ID before subscribing, because AttachEvent reads
        /// _taskData.TaskClass. The dictionary indexer throws KeyNotFoundException if the ID is no
        /// longer among the loaded achievements.
        /// </summary>
        protected Achievement(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _taskData = MetaEntityManager.Instance.AchievementData[info.GetInt32("AchievementID", 0)];
            _isCompleted = info.GetBoolean("AchievementCompleted", false);
            AttachEvent();
        }

        /// <summary>
        /// Key names must match the ones read by the restoring constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AchievementCompleted", _isCompleted);
            info.AddValue("AchievementID", _taskData.InfoID);
            base.GetObjectData(info, context);
        }
    }
}
