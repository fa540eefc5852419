/*
 * Builds integer-keyed lookup tables of achievement, day-task, equipment and booster definitions
 * from inspector lists, and exposes them through a static Instance. Initialize must run first: it
 * sets Instance and then fills the four public dictionaries, which the task restoring constructors
 * index by saved ID. Each list goes through the same generic builder, and all four builds share
 * one error counter that is reported in a single log line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PG.Logger;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Equipment;
using Synovik.Meta.Tasks.Achievements;
using Synovik.Meta.Tasks.DayTasks;
using Log = PG.Logger.Log;

namespace Synovik.Meta
{
    public class MetaEntityManager : MonoBehaviour
    {
        [SerializeField] private List<AchievementInfo> achievements;
        [SerializeField] private List<DayTaskInfo> dayTasks;
        [SerializeField] private List<EquipmentInfo> equipments;
        [SerializeField] private List<Booster> boosters;

        public Dictionary<int, AchievementInfo> AchievementData;
        public Dictionary<int, DayTaskInfo> DayTasksData;
        public Dictionary<int, EquipmentInfo> EquipmentData;
        public Dictionary<int, Booster> BoosterData;
        
        /// <summary>
        /// Counts duplicate IDs and caught exceptions across all four lists; it is reset at the
        /// start of each rebuild.
        /// </summary>
        private int dictionaryErrorsCount;
        
        public static MetaEntityManager Instance { get; private set; }

        public void Initialize()
        {
            Instance = this;
            BuildDictionaries();
        }

        public void BuildDictionaries()
        {
            dictionaryErrorsCount = 0;

            AchievementData = BuildDictionary<AchievementInfo>(achievements);
            DayTasksData = BuildDictionary<DayTaskInfo>(dayTasks);
            EquipmentData = BuildDictionary<EquipmentInfo>(equipments);
            BoosterData = BuildDictionary<Booster>(boosters);
            
            Debug.Log($"Dictionary building is complete with {dictionaryErrorsCount} errors");
        }

        /// <summary>
        /// Keys each definition by InfoID, and the first entry with a given ID wins. For IDs 3, 5,
        /// 3 the result holds two entries and the counter goes up by one. An exception, such as one
        /// from a null list or entry, ends that list's build early but still returns whatever was
        /// added before it.
        /// </summary>
        private Dictionary<int, T> BuildDictionary<T>(List<T> infos) where T : ScriptableObject, IHasMetaID
        {
            Dictionary<int, T> result = new Dictionary<int, T>();
            try
            {
                foreach (var info in infos)
                {
                    if (result.ContainsKey(info.InfoID))
                    {
                        Debug.LogError(
                            $"Multiple entities with same ID {info.InfoID}. Couldn't add {info.name}, " +
                            $"already exists {result[info.InfoID].name}", info);
                        dictionaryErrorsCount++;
                        continue;
                    }

                    result.Add(info.InfoID, info);
                }
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                dictionaryErrorsCount++;
            }

            return result;
        }
    }
}
