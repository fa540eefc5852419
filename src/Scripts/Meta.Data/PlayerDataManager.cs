/*
 * Singleton holding the player's currencies, rating, level, rank, tutorial flag, and equipment and
 * booster collections, persisted through ISerializable. Gold and Diamonds setters raise
 * CurrencyChanged on every assignment, even when the value is unchanged. The deserialization
 * constructor installs itself as the singleton before reading its fields.
 */
using Synovik.Meta.Data;
using PG.Logger;
using System;
using System.Runtime.Serialization;
using static PG.StandardExtensions.SerializationInfoExtensions;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class PlayerDataManager : ManagerSingleton<PlayerDataManager>, ISerializable
    {
        private int _gold;
        private int _diamonds;

        public event Action CurrencyChanged;

        public int Gold { get => _gold; set { _gold = value; CurrencyChanged?.Invoke(); } }
        public int Diamonds { get => _diamonds; set { _diamonds = value; CurrencyChanged?.Invoke(); } }
        public int Rating { get; private set; }
        /// <summary>
        /// CurrentLevel and CurrentRank are not written by GetObjectData, so after a load they
        /// start at 0.
        /// </summary>
        public int CurrentLevel { get; set; }
        public int CurrentRank { get; set; }
        
        public EquipmentData EquipmentData { get; }
        public BoosterData BoosterData { get; }

        public bool TutorialPassed { get; set; }

        public PlayerDataManager()
        {
            _gold = 0;
            _diamonds = 0;
            Rating = 0;
            EquipmentData = new EquipmentData();
            BoosterData = new BoosterData();
            TutorialPassed = false;
        }
        
        /// <summary>
        /// Rating only moves up. With Rating 10, passing 8 returns false, and passing 10 returns
        /// true and keeps 10.
        /// </summary>
        public bool TryUpdateRating(int newRating)
        {
            if (newRating < Rating)
            {
                return false;
            }

            Rating = newRating;

            return true;
        }

        #region ISerializable

        private PlayerDataManager(SerializationInfo info, StreamingContext context)
        {
            // Registering first makes Instance return the loaded object. Any instance created
            // before loading is replaced, along with handlers subscribed to its events.
            PlayerDataManager.Load(this);

            _gold = info.GetInt32("Gold", 0);
            _diamonds = info.GetInt32("Diamonds", 0);
            Rating = info.GetInt32("Rating", 0);
            // Missing keys fall back to fresh empty collections, zero counters and false.
            EquipmentData = info.GetValue("EquipmentData", new EquipmentData());
            BoosterData = info.GetValue("BoosterData", new BoosterData());
            TutorialPassed = info.GetBoolean("TutorialPassed", false);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Gold", _gold);
            info.AddValue("Diamonds", _diamonds);
            info.AddValue("Rating", Rating);
            info.AddValue("EquipmentData", EquipmentData);
            info.AddValue("BoosterData", BoosterData);
            info.AddValue("TutorialPassed", TutorialPassed);
        }

        #endregion
    }
}
