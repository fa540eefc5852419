/*
 * Pairs a booster definition with the number the player owns. Serialization stores only the
 * booster's InfoID and the count. On load, the booster is looked up again by that id in
 * MetaEntityManager.Instance.BoosterData, so that table must be filled before any entry is
 * deserialized.
 */
using System;
using System.Runtime.Serialization;
using Synovik.Core.Character.Boosters;
using static PG.StandardExtensions.SerializationInfoExtensions;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class BoosterEntry : ISerializable
    {
        public readonly Booster BoosterData;

        public int Count { get; private set; }

        public BoosterEntry(Booster boosterData, int defaultCount)
        {
            BoosterData = boosterData;
            Count = defaultCount;
        }

        /// <summary>
        /// Adds amount as given with no bounds check, so a negative amount lowers the count.
        /// </summary>
        public void IncreaseCounter(int amount = 1)
        {
            Count += amount;
        }
        
        #region ISerializable

        private BoosterEntry(SerializationInfo info, StreamingContext context)
        {
            // A missing BoosterID falls back to 0, and the lookup then uses id 0.
            BoosterData = MetaEntityManager.Instance.BoosterData[info.GetInt32("BoosterID", 0)];
            Count = info.GetInt32("Count", 0);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("BoosterID", BoosterData.InfoID);
            info.AddValue("Count", Count);
        }

        #endregion
    }
}
