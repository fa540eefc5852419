/*
 * Keeps the player's lifetime statistics as a serializable singleton: counters for kills,
 * distance, coins, ads and similar values, plus day-tracking values that count distinct calendar
 * days of play. Each counter setter stores the value and then raises its matching Action<int> with
 * the new total, so listeners see every assignment, even one that leaves the number unchanged. The
 * time and day setters instead bump GameIteration, which rises with each accepted change to that
 * state. GetObjectData and the private serialization constructor share the same string keys, so a
 * key renamed in one must be renamed in the other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System;
using Random = UnityEngine.Random;

using PG;
using PG.Logger;
using PG.StandardExtensions;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class StatisticsDataManager : ManagerSingleton<StatisticsDataManager>, ISerializable
    {
        /// <summary>
        /// Each event receives the total just stored, not the difference from the old value. A
        /// handler subscribed after construction never sees the zeros assigned in the constructors.
        /// </summary>
        public Action<int> ZombiesKilledEvent;
        public Action<int> NormalZombiesKilledEvent;
        public Action<int> PatrollingZombiesKilledEvent;
        public Action<int> ShieldZombiesKilledEvent;
        public Action<int> ZombiesKilledBySwipeEvent;
        public Action<int> ZombiesKilledByJumpEvent;
        public Action<int> ZombiesKilledBySlideEvent;
        public Action<int> ObstaclesDestroyedEvent;
        public Action<int> DistancePassedEvent;
        public Action<int> CoinsCollectedEvent;
        public Action<int> DiamondsCollectedEvent;
        public Action<int> RatingCollectedEvent;
        public Action<int> BoostersFoundEvent;
        public Action<int> BoostersActivatedEvent;
        public Action<int> AdsWatchedEvent;
        public Action<int> DiamondsEarnedEvent;

		/// <summary>
		/// Raw DateTime tick counts. Zero or a negative value means unset, and the matching
		/// property then reports the current time instead.
		/// </summary>
		private long lastUpdateTime;
		private long startUpdateTime;

		/// <summary>
		/// lastEntryDay and previousEntryDay hold whole days since 1 January 1970. daysPlayed
		/// counts how many times that day number has changed.
		/// </summary>
		private int daysPlayed;
		private int lastEntryDay;
		private int previousEntryDay;

        /// <summary>
        /// Backing fields for the counters. They are written through the properties so that each
        /// write raises the matching event.
        /// </summary>
        private int _zombiesKilled;
        private int _normalZombiesKilled;
        private int _patrollingZombiesKilled;
        private int _shieldZombiesKilled;
        private int _zombiesKilledBySwipe;
        private int _zombiesKilledByJump;
        private int _zombiesKilledBySlide;
        private int _obstaclesDestroyed;
        private int _distancePassed;
        private int _coinsCollected;
        private int _diamondsCollected;
        private int _ratingCollected;
        private int _boostersFound;
        private int _boostersActivated;
        private int _adsWatched;
        private int _diamondsEarned;

		public void UpdateDayPlayed()
		{
			// Taking StartUpdateTime rather than DateTime.Now means an unset start time falls back
			// to now, while a stored one fixes which day is counted.
			DateTime startDay = new DateTime(StartUpdateTime);
            // The cast truncates the fraction. For example, noon 19000 days after the epoch gives
            // TotalDays 19000.5, so currentDay is 19000.
            int currentDay = (int)startDay.Subtract(new DateTime(1970, 1, 1)).TotalDays;
			
			// With LastEntryDay 18998 and currentDay 19000, DaysPlayed rises by one,
			// PreviousEntryDay becomes 18998 and LastEntryDay becomes 19000. A second call on the
			// same day only reassigns LastEntryDay, which still bumps GameIteration.
			if(currentDay != LastEntryDay)
			{
				DaysPlayed += 1;
				PreviousEntryDay = LastEntryDay;
			}
			
			// If currentDay is lower, for instance after the clock moves back, DaysPlayed has
			// still risen but this setter keeps the higher stored day.
			LastEntryDay = currentDay;
		}


		public long LastUpdateTime
        {
            get
            {
                // Until a positive value is stored, each read returns a new DateTime.Now.Ticks, so
                // two reads can differ.
                if (lastUpdateTime <= 0)
                    return DateTime.Now.Ticks;
                return lastUpdateTime;
            }
            set
            {
                lastUpdateTime = value;
                // Every set counts as one GameIteration step, even when the value is the same.
                GameIteration += 1;
            }
        }
		
		public long StartUpdateTime
		{
			get
			{
				if (startUpdateTime <= 0)
					return DateTime.Now.Ticks;
				return startUpdateTime;
			}
			set
			{
				startUpdateTime = value;
				GameIteration += 1;
			}
		}
		
		public int DaysPlayed
		{
			get { return daysPlayed; }
			private set
			{
				// DaysPlayed only grows: a smaller value is dropped silently and does not count
				// toward GameIteration.
				if(value < daysPlayed)
					return;
				daysPlayed = value;
				GameIteration += 1;
			}
		}
		
		public int LastEntryDay
		{
			get { return lastEntryDay; }
			set
			{
				// This uses the same monotonic rule as DaysPlayed, so lower day numbers are
				// ignored and the field never moves backward through this setter.
				if(value < lastEntryDay)
					return;
				
				lastEntryDay = value;
				GameIteration += 1;
			}
		}
		
		public int PreviousEntryDay
		{
			get { return previousEntryDay; }
			set
			{
				if(value < previousEntryDay)
					return;
				
				previousEntryDay = value;
				GameIteration += 1;
			}
		}

        /// <summary>
        /// A running count of accepted time and day changes. Both constructors also assign it
        /// directly, replacing increments made by earlier setter calls.
        /// </summary>
        public long GameIteration { get; private set; }

        public int ZombiesKilled
        {
            get { return _zombiesKilled; }
            set
            {
                _zombiesKilled = value;
                // The event fires after the field is updated, so a handler reading ZombiesKilled
                // sees the new value.
                ZombiesKilledEvent?.Invoke(value);
            }
        }

        public int NormalZombiesKilled
        {
            get
            {
                return _normalZombiesKilled;
            }
            set
            {
                _normalZombiesKilled = value;
                NormalZombiesKilledEvent?.Invoke(value);
            }
        }

        public int PatrollingZombiesKilled
        {
            get
            {
                return _patrollingZombiesKilled;
            }
            set
            {
                _patrollingZombiesKilled = value;
                PatrollingZombiesKilledEvent?.Invoke(value);
            }
        }

        public int ShieldZombiesKilled
        {
            get
            {
                return _shieldZombiesKilled;
            }
            set
            {
                _shieldZombiesKilled = value;
                ShieldZombiesKilledEvent?.Invoke(value);
            }
        }

        public int ZombiesKilledBySwipe
        {
            get { return _zombiesKilledBySwipe; }
            set
            {
                _zombiesKilledBySwipe = value;
                ZombiesKilledBySwipeEvent?.Invoke(value);
            }
        }

        public int ZombiesKilledByJump
        {
            get { return _zombiesKilledByJump; }
            set
            {
                _zombiesKilledByJump = value;
                ZombiesKilledByJumpEvent?.Invoke(value);
            }
        }

        public int ZombiesKilledBySlide
        {
            get { return _zombiesKilledBySlide; }
            set
            {
                _zombiesKilledBySlide = value;
                ZombiesKilledBySlideEvent?.Invoke(value);
            }
        }

        public int ObstaclesDestroyed
        {
            get { return _obstaclesDestroyed; }
            set
            {
                _obstaclesDestroyed = value;
                ObstaclesDestroyedEvent?.Invoke(value);

            }
        }

        public int DistancePassed
        {
            get { return _distancePassed; }
            set
            {
                _distancePassed = value;
                DistancePassedEvent?.Invoke(value);
            }
        }

        public int CoinsCollected
        {
            get { return _coinsCollected; }
            set
            {
                _coinsCollected = value;
                CoinsCollectedEvent?.Invoke(value);
            }
        }

        public int DiamondsCollected
        {
            get { return _diamondsCollected; }
            set
            {
                _diamondsCollected = value;
                DiamondsCollectedEvent?.Invoke(value);
            }
        }

        public int RatingCollected
        {
            get { return _ratingCollected; }
            set
            {
                _ratingCollected = value;
                RatingCollectedEvent?.Invoke(value);
            }
        }

        /// <summary>
        /// Unlike the other counters, TotalRunCount raises no event when set.
        /// </summary>
        public int TotalRunCount { get; set; }

        public int BoostersFound
        {
            get { return _boostersFound; }
            set
            {
                _boostersFound = value;
                BoostersFoundEvent?.Invoke(value);
            }
        }
        public int BoostersActivated
        {
            get { return _boostersActivated; }
            set
            {
                _boostersActivated = value;
                BoostersActivatedEvent?.Invoke(value);
            }
        }

        public int AdsWatched
        {
            get { return _adsWatched; }
            set
            {
                _adsWatched = value;
                AdsWatchedEvent?.Invoke(value);
            }
        }

        public int DiamondsEarned
        {
            get { return _diamondsEarned; }
            set
            {
                _diamondsEarned = value;
                DiamondsEarnedEvent?.Invoke(value);
            }
        }

        /// <summary>
        /// For fresh statistics, LastEntryDay is today and PreviousEntryDay the day before, and
        /// GameIteration is then reset to 0. StartUpdateTime is left unset, so UpdateDayPlayed
        /// reads the current time. It normally finds the same day, leaves DaysPlayed at 0 and
        /// raises GameIteration to 1.
        /// </summary>
        public StatisticsDataManager()
        {
            LastUpdateTime = 0;
            StartUpdateTime = 0;
			DaysPlayed = 0;
			// This uses the local DateTime.Now, the same clock StartUpdateTime falls back to, so
			// UpdateDayPlayed computes the same day number unless midnight passes in between.
			LastEntryDay = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalDays;
			PreviousEntryDay = lastEntryDay - 1;
			GameIteration = 0;
            ZombiesKilled = 0;
            NormalZombiesKilled = 0;
            PatrollingZombiesKilled = 0;
            ZombiesKilledBySlide = 0;
            ZombiesKilledByJump = 0;
            ZombiesKilledBySwipe = 0;
            ObstaclesDestroyed = 0;
            DistancePassed = 0;
            CoinsCollected = 0;
            RatingCollected = 0;
            TotalRunCount = 0;
			
			UpdateDayPlayed();
        }

        /// <summary>
        /// This constructor is called by the serializer. Load(this) runs first, then each value is
        /// read back under the key GetObjectData wrote, with a fallback passed for keys missing
        /// from the stored data.
        /// </summary>
        private StatisticsDataManager(SerializationInfo info, StreamingContext context)
        {
            Load(this);

            LastUpdateTime = info.GetInt64("LastUpdateTime", 0L);
			StartUpdateTime = info.GetInt64("StartUpdateTime", 0L);
			
			DaysPlayed = info.GetInt32("DaysPlayed", 0);
			// A -1 fallback is lower than any non-negative field, so the setter ignores it and the
			// field keeps its current value.
			LastEntryDay = info.GetInt32("LastEntryDay", -1);
			PreviousEntryDay = info.GetInt32("PreviousEntryDay", -1);
			
			// GameIteration is read after the time and day setters have run, so the stored count
			// replaces the increments those setters just made.
			GameIteration = info.GetInt64("GameIteration", 0L);
			
            // Each of these assignments raises its event with the loaded total.
            ZombiesKilled = info.GetInt32("ZombiesKilled", 0);
            NormalZombiesKilled = info.GetInt32("NormalZombiesKilled", 0);
            PatrollingZombiesKilled = info.GetInt32("PatrollingZombiesKilled", 0);
            ShieldZombiesKilled = info.GetInt32("ShieldZombiesKilled", 0);
            ZombiesKilledBySlide = info.GetInt32("ZombiesKilledBySlide", 0);
            ZombiesKilledByJump = info.GetInt32("ZombiesKilledByJump", 0);
            ZombiesKilledBySwipe = info.GetInt32("ZombiesKilledBySwipe", 0);
            ObstaclesDestroyed = info.GetInt32("ObstaclesDestroyed", 0);
            DistancePassed = info.GetInt32("DistancePassed", 0);
            CoinsCollected = info.GetInt32("CoinsCollected", 0);
            DiamondsCollected = info.GetInt32("DiamondsCollected", 0);
            RatingCollected = info.GetInt32("RatingCollected", 0);
            TotalRunCount = info.GetInt32("TotalRunCount", 0);
            BoostersFound = info.GetInt32("BoostersFound", 0);
            BoostersActivated = info.GetInt32("BoostersActivated", 0);
            AdsWatched = info.GetInt32("AdsWatched", 0);
            DiamondsEarned = info.GetInt32("DiamondsEarned", 0);
        }

        /// <summary>
        /// Values are written through the getters, so an unset time is saved as the current ticks
        /// rather than 0. A later load then keeps that moment as a fixed, positive time.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("LastUpdateTime", LastUpdateTime);
			info.AddValue("StartUpdateTime", StartUpdateTime);
			
			info.AddValue("DaysPlayed", DaysPlayed);
			info.AddValue("LastEntryDay", LastEntryDay);
			info.AddValue("PreviousEntryDay", PreviousEntryDay);
			
			info.AddValue("GameIteration", GameIteration);
			
            info.AddValue("ZombiesKilled", ZombiesKilled);
            info.AddValue("NormalZombiesKilled", NormalZombiesKilled);
            info.AddValue("PatrollingZombiesKilled", PatrollingZombiesKilled);
            info.AddValue("ShieldZombiesKilled", ShieldZombiesKilled);
            info.AddValue("ZombiesKilledBySlide", ZombiesKilledBySlide);
            info.AddValue("ZombiesKilledByJump", ZombiesKilledByJump);
            info.AddValue("ZombiesKilledBySwipe", ZombiesKilledBySwipe);
            info.AddValue("ObstaclesDestroyed", ObstaclesDestroyed);
            info.AddValue("DistancePassed", DistancePassed);
            info.AddValue("CoinsCollected", CoinsCollected);
            info.AddValue("DiamondsCollected", DiamondsCollected);
            info.AddValue("RatingCollected", RatingCollected);
            info.AddValue("TotalRunCount", TotalRunCount);
            info.AddValue("BoostersFound", BoostersFound);
            info.AddValue("BoostersActivated", BoostersActivated);
            info.AddValue("AdsWatched", AdsWatched);
            info.AddValue("DiamondsEarned", DiamondsEarned);
        }
    }
}
