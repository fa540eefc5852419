/*
 * Keeps a per-player stock of boosters keyed by their InfoID. Adding increments an existing entry
 * or creates one, and using one decrements it and activates the booster on the player character.
 * The whole dictionary is saved and restored through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Synovik.Core;
using Synovik.Core.Character.Boosters;
using PG.StandardExtensions;
using UnityEngine;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class BoosterData : ISerializable
    {
        private readonly Dictionary<int, BoosterEntry> boosters;

        public BoosterData()
        {
            boosters = new Dictionary<int, BoosterEntry>();
        }

        public void AddBooster(Booster booster, int amount = 1)
        {
            if (boosters.TryGetValue(booster.InfoID, out var entry))
            {
                entry.IncreaseCounter(amount);
            }
            else
            {
                boosters.Add(booster.InfoID, new BoosterEntry(booster, amount));
            }
        }

        public void UseBooster(Booster booster)
        {
            if (boosters.TryGetValue(booster.InfoID, out var entry))
            {
                // The count is reduced before activation; an unknown booster only logs a warning,
                // and nothing is activated.
                entry.IncreaseCounter(-1);
                entry.BoosterData.Activate(GameManager.PlayerCharacter);
            }
            else Debug.LogWarning("Trying to use booster that hasn't been added", booster);
        }

        public int BoosterCount(Booster booster) => BoosterCount(booster.InfoID);

        public int BoosterCount(int boosterID)
        {
            if (boosters.TryGetValue(boosterID, out var entry)) return entry.Count;
            // Boosters that were never added report zero rather than failing.
            return 0;
        }

        private BoosterData(SerializationInfo info, StreamingContext context)
        {
            boosters = info.GetValue("Boosters", new Dictionary<int, BoosterEntry>());
            // Dictionary fills in its entries in its own deserialization callback, so it is
            // invoked here to make the entries usable once this constructor returns.
            boosters.OnDeserialization(this);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Boosters", boosters);
        }
    }
}
