/*
 * Base definition asset for tasks, holding a unique ID, display data, a task type and a per-level
 * array of targets and prizes. The ID keys the dictionaries built by MetaEntityManager.
 * CurrentProgress reads the StatisticsDataManager counter that matches the task type. Subclasses
 * either fix or choose the prize currency.
 */
using System;
using NaughtyAttributes;
using PG.LanguageSystem;
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Meta.Tasks
{
    public abstract class TaskInfo : ScriptableObject, IHasMetaID
    {
        /// <summary>
        /// Each value maps to one statistic both here and in Achievement.AttachEvent; the two
        /// switches must stay in step, or an unmatched value throws.
        /// </summary>
        public enum TaskType
        {
            ZombiesKilled,
            NormalZombiesKilled,
            PatrollingZombiesKilled,
            ShieldedZombiesKilled,
            ZombiesKilledBySwipe,
            ZombiesKilledByJump,
            ZombiesKilledBySlide,
            ObstaclesDestroyed,
            DistancePassed,
            CoinsCollected,
            RatingCollected,
            BoostersFound,
            BoostersActivated,
            AdsWatched,
            DiamondsCollected,
        }

        public enum PrizeType
        {
            Gold,
            Diamonds,
            Skin
        }

        /// <summary>
        /// Must be unique within its list in MetaEntityManager; a repeated ID is logged and the
        /// later asset is skipped.
        /// </summary>
        [SerializeField] private int taskID;
        [SerializeField, ShowAssetPreview(64, 64)] private Sprite avatar;
        [SerializeField] private bool isActive = true;
        [SerializeField] private LanguageData _name;
        [SerializeField] private LanguageData description;
        [SerializeField] private TaskType taskType;
        /// <summary>
        /// Indexed by level from 0; each element holds that level's target and prize.
        /// </summary>
        [SerializeField] private TaskLevelData[] perLevelData;

        [field: SerializeField] public abstract PrizeType PrizeCurrency { get; }

        public int InfoID => taskID;
        public Sprite Avatar => avatar;
        public bool IsActive => isActive;
        public string Name => _name.CurrentText;
        public string Description => description.CurrentText;
        public TaskType TaskClass => taskType;
        public TaskLevelData[] PerLevelData => perLevelData;
        /// <summary>
        /// Returns null instead of throwing for a level outside the array: with three levels, 2
        /// gives the last one and 3 gives null.
        /// </summary>
        public TaskLevelData TaskData(int level)
        {
            if (level < 0 || level >= perLevelData.Length)
                return null;
            
            return perLevelData[level];
        }

        /// <summary>
        /// Returns the statistic's current value as stored by StatisticsDataManager; DayTask
        /// subtracts its own starting point from it.
        /// </summary>
        public int CurrentProgress()
        {
            switch (taskType)
            {
                case TaskType.ZombiesKilled: return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilled;
                case TaskType.NormalZombiesKilled: return ManagerSingleton<StatisticsDataManager>.Instance.NormalZombiesKilled;
                case TaskType.ShieldedZombiesKilled: return ManagerSingleton<StatisticsDataManager>.Instance.ShieldZombiesKilled;
                case TaskType.PatrollingZombiesKilled: return ManagerSingleton<StatisticsDataManager>.Instance.PatrollingZombiesKilled;
                case TaskType.ZombiesKilledBySwipe: return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySwipe;
                case TaskType.ZombiesKilledByJump: return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledByJump;
                case TaskType.ZombiesKilledBySlide: return ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySlide;
                case TaskType.ObstaclesDestroyed: return ManagerSingleton<StatisticsDataManager>.Instance.ObstaclesDestroyed;
                case TaskType.DistancePassed: return ManagerSingleton<StatisticsDataManager>.Instance.DistancePassed;
                case TaskType.CoinsCollected: return ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollected;
                case TaskType.RatingCollected: return ManagerSingleton<StatisticsDataManager>.Instance.RatingCollected;
                case TaskType.BoostersFound: return ManagerSingleton<StatisticsDataManager>.Instance.BoostersFound;
                case TaskType.BoostersActivated: return ManagerSingleton<StatisticsDataManager>.Instance.BoostersActivated;
                case TaskType.AdsWatched: return ManagerSingleton<StatisticsDataManager>.Instance.AdsWatched;
                case TaskType.DiamondsCollected: return ManagerSingleton<StatisticsDataManager>.Instance.DiamondsCollected;
                
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
