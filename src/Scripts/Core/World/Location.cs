/*
 * Defines a location as a length range in chunks plus a list of transitions. Each LocationChunkMap
 * names the chunk that ends this location and the location and starting chunk that follow it.
 * NextLocation finds the transition matching a given chunk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Synovik.Core.World {
    [CreateAssetMenu(fileName = "Location", menuName = "Synovik/World/Location")]
    public class Location : ScriptableObject {
        #region Properties
        [Header("Size of the location. In number of chunks")]
        [SerializeField] private int minLength;
        [SerializeField] private int maxLength;


            [SerializeField]
            private List<LocationChunkMap> locationChunkMap;
        #endregion

        public int MinLength => minLength;

        public int MaxLength => maxLength;

        public List<LocationChunkMap> LocationChunkMap => locationChunkMap;


        /// <summary>
        /// Matches by name containment, so an instance name with an added suffix such as Unity's
        /// "(Clone)" still matches its prefab. The Location comparison keeps chunks from other
        /// locations with similar names out. Returns null when no map matches.
        /// </summary>
        public LocationChunkMap NextLocation(Chunk previousChunk) {
            return locationChunkMap.FirstOrDefault(
                (map) => previousChunk.name.Contains(map.LastChunk.name) && previousChunk.Location == map.LastChunk.Location);
        }
    }

    [Serializable]
    public class LocationChunkMap {
        #region Properties
        [Header("Current location properties")]
        [SerializeField] private Chunk lastChunk;
        [Header("Next location properties")]
        [SerializeField] private Location nextLocation;
        [SerializeField] private Chunk startingChunk;
        #endregion


        public Chunk LastChunk => lastChunk;

        public Location NextLocation => nextLocation;

        public Chunk StartingChunk => startingChunk;
    }
}
