/*
 * Startup component: Awake publishes the instance, and Start initializes meta entities, loads the
 * save, updates play statistics and daily reward counters, and only then sets IsInitialized. The
 * save is written when the app is paused and when it quits.
 */
using System;
using Synovik.Meta;
using Synovik.Meta.Data;
using Synovik.Meta.SaveSystem;
using UnityEngine;

namespace Synovik
{
    public class Initializator : MonoBehaviour
    {
        [SerializeField] private MetaEntityManager metaEntityManager;

        public static Initializator Instance { get; private set; }

        public bool IsInitialized { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            metaEntityManager.Initialize();
            SaveManager.Load();

            StatisticsDataManager statistics = ManagerSingleton<StatisticsDataManager>.Instance;
            // DateTime.Now gives local time, not UTC.
            statistics.StartUpdateTime = DateTime.Now.Ticks;
            statistics.UpdateDayPlayed();
            ManagerSingleton<ShopDataManager>.Instance.UpdateDailyRewardCounters();

            // Set last, so a true value means every step above has completed.
            IsInitialized = true;
        }

        private void OnApplicationPause(bool pause)
        {
            // The callback also runs with false on resume; only pausing saves.
            if (pause)
                SaveManager.Save();
        }

        private void OnApplicationQuit()
        {
            SaveManager.Save();
        }
    }
}
