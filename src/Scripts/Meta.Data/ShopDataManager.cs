/*
 * Singleton persisting shop progress: free and ad roll cooldowns, a seven-step login reward
 * streak, a per-day prize counter, and an ad reward level tied to a timed window. Day values are
 * whole day numbers compared against StatisticsDataManager.Instance.LastEntryDay and
 * PreviousEntryDay, so UpdateDailyRewardCounters needs those already set for the current entry.
 * Timers are Timespan objects started on creation and resumed with ContinueExecute after load.
 */
using System;
using Synovik.Meta.Data;
using PG.Timespan;
using System.Runtime.Serialization;
using static PG.StandardExtensions.SerializationInfoExtensions;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class ShopDataManager : ManagerSingleton<ShopDataManager>, ISerializable
    {
        public Timespan FreeRollTimeSpan { get; private set; }
        public Timespan AdRollTimeSpan { get; private set; }
        public int LotteryRollCounts { get; set; }

        public int CurrentRewardDay { get; private set; }
        public int LastReceivedRewardDay { get; private set; }
        public int LastReceivedRewardActualDay { get; private set; }

        public int CurrentDailyPrizeDay { get; private set; }
        public int CurrentDailyPrizeCounter { get; private set; }
        public Timespan AdRewardTimespan { get; private set; }
        public int AdCurrentRewardLevel { get; private set; }

        public event Action DailyPrizeCounterChanged;


        /// <summary>
        /// Example: with PreviousEntryDay 100, LastEntryDay 101, LastReceivedRewardActualDay 100
        /// and CurrentDailyPrizeDay 100, CurrentRewardDay rises by one. If LastEntryDay were 103,
        /// the streak would reset to 0 with LastReceivedRewardDay -1.
        /// </summary>
        public void UpdateDailyRewardCounters()
        {
            if (StatisticsDataManager.Instance.LastEntryDay != StatisticsDataManager.Instance.PreviousEntryDay + 1)
            {
                CurrentRewardDay = 0;
                LastReceivedRewardDay = -1;
            }
            else if (LastReceivedRewardActualDay < StatisticsDataManager.Instance.LastEntryDay && CurrentDailyPrizeDay < StatisticsDataManager.Instance.LastEntryDay)
            {
                // The CurrentDailyPrizeDay check means repeated calls on the same day advance the
                // streak only once, because the block below sets CurrentDailyPrizeDay to
                // LastEntryDay.
                CurrentRewardDay++;
            }

            // After step 6 the streak wraps back to 0 and clears the received marker.
            if (CurrentRewardDay >= 7)
            {
                LastReceivedRewardDay = -1;
                CurrentRewardDay = 0;
            }

            // The first call on a new day resets the prize counter. Because a new instance starts
            // CurrentDailyPrizeDay at -1, its first call always takes this branch.
            if (CurrentDailyPrizeDay < StatisticsDataManager.Instance.LastEntryDay)
            {
                CurrentDailyPrizeDay = StatisticsDataManager.Instance.LastEntryDay;
                CurrentDailyPrizeCounter = 0;
            }
        }

        /// <summary>
        /// Records both the day number and the streak step that was claimed. The first is what
        /// blocks the streak check above from advancing again.
        /// </summary>
        public void RegisterRewardRecieve()
        {
            LastReceivedRewardActualDay = StatisticsDataManager.Instance.LastEntryDay;
            LastReceivedRewardDay = CurrentRewardDay;
        }

        public void RegisterDailyPrize()
        {
            CurrentDailyPrizeCounter++;

            DailyPrizeCounterChanged?.Invoke();
        }
        /// <summary>
        /// Starts a new window only after the previous one has elapsed, and resets the level with
        /// it. Calls during an active window change nothing.
        /// </summary>
        public void UpdateAdRewardTimer(float duration)
        {
            if (AdRewardTimespan.IsElapsed)
            {
                AdRewardTimespan = new Timespan(duration);
                AdRewardTimespan.StartExecute();

                AdCurrentRewardLevel = 0;
            }
        }

        /// <summary>
        /// With maxLevel 3, levels go 0, 1, 2, and the third call reaches 3 and is set to -1. A
        /// further call moves -1 to 0, so the counter does not stop on its own.
        /// </summary>
        public void RegisterAdReward(int maxLevel)
        {
            AdCurrentRewardLevel++;

            if(AdCurrentRewardLevel >= maxLevel) AdCurrentRewardLevel = -1;
        }
        public ShopDataManager()
        {

            FreeRollTimeSpan = new Timespan(0);
            AdRollTimeSpan = new Timespan(0);
            FreeRollTimeSpan.StartExecute();
            AdRollTimeSpan.StartExecute();
            LotteryRollCounts = 1;
            CurrentRewardDay = 0;
            LastReceivedRewardDay = -1;
            // Whole days since the Unix epoch by the local clock, truncated toward zero.
            LastReceivedRewardActualDay = (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalDays;

            CurrentDailyPrizeDay = -1;
            CurrentDailyPrizeCounter = 0;
            AdCurrentRewardLevel = 0;
            AdRewardTimespan = new Timespan(0);
            AdRewardTimespan.StartExecute();
        }

        public void ResetFreeRollTimer()
        {
            FreeRollTimeSpan = new Timespan(86400);
            FreeRollTimeSpan.StartExecute();
        }

        public void ResetAdRollTimer()
        {
            AdRollTimeSpan = new Timespan(3600);
            AdRollTimeSpan.StartExecute();
        }

        private ShopDataManager(SerializationInfo info, StreamingContext context)
        {
            ShopDataManager.Load(this);

            FreeRollTimeSpan = info.GetValue("FreeRollTimeSpan", new Timespan(0));
            AdRollTimeSpan = info.GetValue("AdRollTimeSpan", new Timespan(0));
            LotteryRollCounts = info.GetInt32("LotteryRollCounts", 1);

            CurrentRewardDay = info.GetInt32("CurrentRewardDay", 0);
            // A missing LastReceivedRewardDay loads as 0, while a new instance starts it at -1.
            LastReceivedRewardDay = info.GetInt32("LastReceivedRewardDay", 0);
            LastReceivedRewardActualDay = info.GetInt32("LastReceivedRewardActualDay", 0);

            CurrentDailyPrizeDay = info.GetInt32("CurrentDailyPrizeDay", -1);
            CurrentDailyPrizeCounter = info.GetInt32("CurrentDailyPrizeCounter", 0);

            // Loaded timers resume with ContinueExecute; only the constructor and reset paths call
            // StartExecute.
            FreeRollTimeSpan.ContinueExecute();
            AdRollTimeSpan.ContinueExecute();

            AdRewardTimespan = info.GetValue("AdRewardTimespan", new Timespan(0));
            AdRewardTimespan.ContinueExecute();
            AdCurrentRewardLevel = info.GetInt32("AdCurrentRewardLevel", 0);
        }

        /// <summary>
        /// Keys are read back by name, so the write order need not match the order the
        /// deserialization constructor reads them.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FreeRollTimeSpan", FreeRollTimeSpan);
            info.AddValue("AdRollTimeSpan", AdRollTimeSpan);
            info.AddValue("LotteryRollCounts", LotteryRollCounts);

            info.AddValue("CurrentRewardDay", CurrentRewardDay);
            info.AddValue("LastReceivedRewardDay", LastReceivedRewardDay);
            info.AddValue("LastReceivedRewardActualDay", LastReceivedRewardActualDay);

            info.AddValue("CurrentDailyPrizeDay", CurrentDailyPrizeDay);
            info.AddValue("CurrentDailyPrizeCounter", CurrentDailyPrizeCounter);

            info.AddValue("AdCurrentRewardLevel", AdCurrentRewardLevel);
            info.AddValue("AdRewardTimespan", AdRewardTimespan);
        }
    }
}
