/*
 * Describes a pooled piece of track and the data attached to it. Its geometry comes from its own
 * transform and an end marker: from these it derives forward and right axes, projects points onto
 * its centre line and turns entry-local offsets into world spawn points. Serialized entry arrays
 * describe what can be placed on the chunk. The Parented lists, recreated in OnEnable, hold props
 * registered against this chunk so they can be searched for the nearest enemy, reset or destroyed
 * together. SpawnableChunks holds candidate successors, and SpawnEntry picks a successor from the
 * parent's front, left or right set when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using PG.ObjectPooling;
using NaughtyAttributes;
using PG.StandardExtensions;
using UnityEngine;
using UnityEngine.Serialization;

namespace Synovik.Core.World
{
    /// <summary>
    /// Chunk, is a main piece of world
    /// world organization
    /// every chunk has two next pieces
    /// for example:
    /// ChunkWithJumpOverCompanion has two next chunks:
    /// ChunkWithBarrier
    /// ClearChunk
    /// then first of the will spawn one of the three chunks:
    /// ChunkWithJumpOverObstacle
    /// ChunkWithLowBarrier
    /// ChunkWithSurroundings
    /// and second chunk will spawn only one chunk - clear
    /// </summary>
    [AddComponentMenu("Synovik/World/Chunk")]
    public class Chunk : PoolableObject
    {
        [Header("Chunk parameters")]
        [SerializeField] private Transform endObject;
        /// <summary>
        /// Compared by reference in Location.NextLocation when matching this chunk against a
        /// location transition.
        /// </summary>
        [SerializeField] private Location location;
        /// <summary>
        /// Successor candidates read when a SpawnEntry is built with SpawnDirection.Front.
        /// </summary>
        [SerializeField] private SpawnableChunks frontNextChunks;
        [SerializeField] private bool overrideWidth;
        /// <summary>
        /// Read only through TrackWidth, which ignores this value and uses 2.5 unless overrideWidth
        /// is set.
        /// </summary>
        [SerializeField, ShowIf("overrideWidth")] private float trackWidth = 2.5f;

        #region SpawnOptions
        
        [Header("Side chunk options")]
        [SerializeField] private bool hasLeftChunk;
        /// <summary>
        /// Its world position is projected onto this chunk's centre line to anchor the left coin
        /// arc.
        /// </summary>
        [SerializeField, ShowIf("hasLeftChunk")] private Transform leftChunkPosition;
        /// <summary>
        /// Arc radius; together with leftChunkCoinDistance it sets how many coins fit on the
        /// quarter arc.
        /// </summary>
        [SerializeField, ShowIf("hasLeftChunk")] private float leftChunkRadius = 1;
        /// <summary>
        /// Spacing between neighbouring coins along the arc; the quarter circumference is divided
        /// by it to get the coin count.
        /// </summary>
        [SerializeField, ShowIf("hasLeftChunk")] private float leftChunkCoinDistance = 1;
        [SerializeField, ShowIf("hasLeftChunk")] private SpawnableChunks leftNextChunks;
        [SerializeField, ShowIf("hasLeftChunk")] private bool spawnCoinsOnLeftChunk;
        [SerializeField] private bool hasRightChunk;
        /// <summary>
        /// Right-side counterpart of leftChunkPosition, used the same way for the right coin arc.
        /// </summary>
        [SerializeField, ShowIf("hasRightChunk")] private Transform rightChunkPosition;
        [SerializeField, ShowIf("hasRightChunk")] private float rightChunkRadius = 1;
        [SerializeField, ShowIf("hasRightChunk")] private float rightChunkCoinDistance = 1;
        [SerializeField, ShowIf("hasRightChunk")] private SpawnableChunks rightNextChunks;
        [SerializeField, ShowIf("hasRightChunk")] private bool spawnCoinsOnRightChunk;

        [Header("Spawning parameters")]
        [SerializeField] private Transform customCoinsParent;

        public Location Location => location;
        public SpawnableChunks FrontNextChunks => frontNextChunks;


        public Vector3 StartGlobalPosition => transform.position;
        /// <summary>
        /// Falls back to the world origin when no end marker is assigned. In that case
        /// EndLocalPosition is also zero, so every direction property below is the zero vector.
        /// </summary>
        public Vector3 EndGlobalPosition => endObject != null ? endObject.position : Vector3.zero;

        public Vector3 EndLocalPosition => endObject != null ? endObject.localPosition : Vector3.zero;

        /// <summary>
        /// Rotates the end marker's local offset by this chunk's rotation, so its length equals
        /// that offset's length rather than 1.
        /// </summary>
        public Vector3 ForwardDirection => transform.TransformDirection(EndLocalPosition);
        /// <summary>
        /// Forward rotated 90 degrees about the world Y axis, so on a level chunk facing +Z it
        /// points along +X.
        /// </summary>
        public Vector3 RightDirection => Quaternion.Euler(0, 90, 0) * ForwardDirection;
        public Vector3 ForwardDirectionNormalized => ForwardDirection.normalized;
        public Vector3 RightDirectionNormalized => RightDirection.normalized;

        public Quaternion Rotation => transform.rotation;
        public float TrackWidth => overrideWidth ? trackWidth : 2.5f;

        public bool HasLeftChunk => hasLeftChunk;
        public Transform LeftChunkPosition => leftChunkPosition;
        public float LeftChunkRadius => leftChunkRadius;

        public SpawnableChunks LeftNextChunks => leftNextChunks;

        public bool SpawnCoinsOnLeftChunk => spawnCoinsOnLeftChunk;

        public List<Vector3> LeftRotationCoinPositions
        {
            get
            {
                //https://www.cuemath.com/geometry/coordinates-on-circle/
                List<Vector3> result = new List<Vector3>();
                // Returns an empty list rather than null when coins are disabled, so callers can
                // iterate without a check.
                if (!spawnCoinsOnLeftChunk)
                    return result;

                float radius = leftChunkRadius;
                // Arc origin is the left anchor projected onto the centre line, then pushed back
                // and to the left along (-forward - right). That diagonal is not normalized, so
                // the push is about 1.41 times radius plus track width.
                Vector3 startPosition =
                    MathFunctions.NormalProjectionPointToLine(LeftChunkPosition.position, StartGlobalPosition,
                        EndGlobalPosition) + (radius + TrackWidth) * (-ForwardDirectionNormalized - RightDirectionNormalized);
                // Quarter circumference divided by spacing, truncated. Radius 4 with spacing 1
                // gives 2*pi*4/4 = 6.28, so 6 coins. Radius 1 with spacing 2 gives 0 coins, and
                // the loop adds nothing.
                int count = (int) (2 * Mathf.PI * radius / 4 / leftChunkCoinDistance);
                // Spreads the coins over a quarter turn. With 6 coins the step is pi/12, so coins
                // sit at 0, 15, ... 75 degrees and the 90-degree end is never reached.
                float jumpAngle = Mathf.PI / (2 * count);
                for (int i = 0; i < count; i++)
                {
                    // Point on a circle around the origin in the right/forward plane. At i = 0 it
                    // lies radius units to the right, and later coins sweep toward forward.
                    result.Add(startPosition + (RightDirectionNormalized * Mathf.Cos(jumpAngle * i) + ForwardDirectionNormalized * Mathf.Sin(jumpAngle * i)) *
                        radius);
                }
                return result;
            }
        }

        public bool HasRightChunk => hasRightChunk;
        public Transform RightChunkPosition => rightChunkPosition;
        public float RightChunkRadius => rightChunkRadius;

        public SpawnableChunks RightNextChunks => rightNextChunks;

        public bool SpawnCoinsOnRightChunk => spawnCoinsOnRightChunk;

        public List<Vector3> RightRotationCoinPositions
        {
            get
            {
                //https://www.cuemath.com/geometry/coordinates-on-circle/
                List<Vector3> result = new List<Vector3>();
                if (!spawnCoinsOnRightChunk)
                    return result;

                float radius = rightChunkRadius;
                // Mirror of the left arc: the origin is pushed back and to the right instead of
                // back and to the left.
                Vector3 startPosition =
                    MathFunctions.NormalProjectionPointToLine(RightChunkPosition.position, StartGlobalPosition,
                        EndGlobalPosition) + (radius + TrackWidth) * (-ForwardDirectionNormalized + RightDirectionNormalized);
                int count = (int) (2 * Mathf.PI * radius / 4 / rightChunkCoinDistance);
                float jumpAngle = Mathf.PI / (2 * count);
                for (int i = 0; i < count; i++)
                {
                    // The cosine term points left here, so the arc starts radius units left of its
                    // origin and sweeps toward forward.
                    result.Add(startPosition + (-RightDirectionNormalized * Mathf.Cos(jumpAngle * i) + ForwardDirectionNormalized * Mathf.Sin(jumpAngle * i)) *
                        radius);
                }


                return result;
            }
        }

        #endregion

        [SerializeField] private TrackSpawnOptions spawnOptions = TrackSpawnOptions.RandomWithNoObstacles;
        /// <summary>
        /// Authoring data for props on this chunk. Each OnChunkEntry stores a relative position and
        /// a track that LocalSpawnPosition turns into a local offset, which GetGlobalSpawnPosition
        /// then places in the world.
        /// </summary>
        [SerializeField] public ObstacleEntry[] obstacleArray = new ObstacleEntry[0];
        [SerializeField] public TrackBlockerEntry[] trackBlockerArray = new TrackBlockerEntry[0];
        [SerializeField] public Vector3[] coinPositions = new Vector3[0];
        [SerializeField] public EnemyEntry[] enemyArray = new EnemyEntry[0];
        [SerializeField] public CoinPositionEntry[] CoinPositionEntries = new CoinPositionEntry[0];
        [SerializeField] public BoosterEntry[] boostersArray = new BoosterEntry[0];
        [SerializeField] public DynamicObstacleEntry[] dynamicObstacles = new DynamicObstacleEntry[0];
        [SerializeField] public DailyPrizePositionEntry[] DailyPrizePositionEntries = new DailyPrizePositionEntry[0];
        [SerializeField] public OptionalPlatformEntry[] OptionalPlatformEntriesEntries = new OptionalPlatformEntry[0];
        public TrackSpawnOptions SpawnOptions => spawnOptions;
        
        #region Parents
        /// <summary>
        /// Created in OnEnable and set to null by DestoryParentedProps, so these lists are null
        /// between teardown and the next enable.
        /// </summary>
        public List<Currency> ParentedCoins { get; private set; }
        public List<Obstacle> ParentedObstacles { get; private set; }
        public List<Enemy> ParentedEnemies { get; private set; }
        public List<TrackBlocker> ParentedTrackBlockers { get; private set; }
        public List<PickUpBooster> ParentedPickUpBoosters { get; private set; }
        public List<DailyPrize> ParentedDailyPrizes { get; private set; }
        public List<DynamicObstacle> ParentedDynamicObstacles { get; private set; }
        #endregion

        public float SpawnDistance { get; set; }

        public DynamicObstacleEntry[] DynamicObstacles => dynamicObstacles;

        /// <summary>
        /// Runs on every enable, including reuse from the pool, so each reuse starts with fresh
        /// empty lists.
        /// </summary>
        private void OnEnable()
        {
            ParentedCoins = new List<Currency>();
            ParentedObstacles = new List<Obstacle>();
            ParentedEnemies = new List<Enemy>();
            ParentedTrackBlockers = new List<TrackBlocker>();
            ParentedPickUpBoosters = new List<PickUpBooster>();
            ParentedDailyPrizes = new List<DailyPrize>();
            ParentedDynamicObstacles = new List<DynamicObstacle>();
        }

        /// <summary>
        /// Picks the nearest enemy in one lane among those that IsLookingAt accepts with an
        /// argument of 90. An enemy counts as in the lane when its CurrentTrack is within 0.1 of
        /// track.
        /// </summary>
        public Enemy ClosestEnemy(Transform origin, int track)
        {
            IEnumerable<Enemy> candidates = ParentedEnemies?.Where(enemy =>
                origin.IsLookingAt(enemy.transform, 90) && Mathf.Abs(enemy.CurrentTrack - track) < 0.1f);
            // Null only when ParentedEnemies is null, as after DestoryParentedProps. An empty
            // match runs no loop iterations and also returns null.
            if (candidates == null)
                return null;

            Enemy closest = null;
            float closestDistance = float.PositiveInfinity;
            foreach (Enemy enemy in candidates)
            {
                float distance = Vector3.Distance(origin.position, enemy.transform.position);
                // Strict comparison keeps the earlier enemy in list order when two are equally
                // distant.
                if (distance < closestDistance)
                {
                    closest = enemy;
                    closestDistance = distance;
                }
            }
            return closest;
        }
        
        /// <summary>
        /// method to get closest enemy to origin transform
        /// the general idea is to choose the enemy that 
        /// has positive magnitude of normalized dot product
        /// between directions from origin to enemy and
        /// forward direction of origin. Yep, sounds complicated
        /// but this is a way to decide what enemy will
        /// be detected
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        public Enemy ClosestEnemy(Transform origin)
        {
            // Sorts every accepted enemy by distance and takes the first. It returns null both for
            // no matches and for a cleared list, and equal distances keep list order because
            // OrderBy is stable.
            return ParentedEnemies?.Where(enemy => origin.IsLookingAt(enemy.transform, 90))
                .OrderBy(enemy => Vector3.Distance(origin.position, enemy.transform.position)).FirstOrDefault();
        }
        /// <summary>
        /// Projects a world position onto the line through this chunk's start and end points.
        /// </summary>
        public Vector3 PointOnChunkLine(Vector3 position)
        {
            return MathFunctions.NormalProjectionPointToLine(position, StartGlobalPosition,
                EndGlobalPosition);
        }
        /// <summary>
        /// Destroys every registered prop, then drops the lists. Because the lists end up null,
        /// this must run at most once per enable, and ResetDynamicObstacles needs OnEnable to have
        /// run again before it is used.
        /// </summary>
        public void DestoryParentedProps()
        {
            ParentedCoins.ForEach(coin => coin.Destroy());
            ParentedObstacles.ForEach(obstacle => obstacle.Destroy());
            ParentedEnemies.ForEach(enemy => enemy.Destroy());
            ParentedTrackBlockers.ForEach(trackBlocker => trackBlocker.Destroy());
            ParentedPickUpBoosters.ForEach(pickUpBooster => pickUpBooster.Destroy());
            ParentedDailyPrizes.ForEach(dailyPrize => dailyPrize.Destroy());
            ParentedDynamicObstacles.ForEach(obstacle => obstacle.Destroy());
            ParentedCoins = null;
            ParentedObstacles = null;
            ParentedEnemies = null;
            ParentedTrackBlockers = null;
            ParentedPickUpBoosters = null;
            ParentedDailyPrizes = null;
            ParentedDynamicObstacles = null;
        }

        /// <summary>
        /// Calls ResetState on each registered dynamic obstacle, relying on the list created in
        /// OnEnable.
        /// </summary>
        public void ResetDynamicObstacles()
        {
            foreach (DynamicObstacle dynamicObstacle in ParentedDynamicObstacles)
            {
                dynamicObstacle.ResetState();
            }
        }

        /// <summary>
        /// local spawn position transform to global rotation, return corrected spawn position
        /// </summary>
        /// <param name="localPosition">local position to rotate</param>
        /// <param name="correctHeightByObstacles">does this position needs to be corrected?
        /// TrackBlocker, Obstacle, Enemies should be corrected, Currency shouldn't</param>
        /// <returns></returns>
        public Vector3 GetGlobalSpawnPosition(Vector3 localPosition, bool correctHeightByObstacles = false)
        {
            // Rotates the local offset by the chunk's rotation and adds the start point. For
            // example, a chunk turned 90 degrees about Y maps local (0, 0, 5) to start + (5, 0,
            // 0).
            var pureGlobalPosition = StartGlobalPosition + transform.rotation * localPosition;
            // Only callers passing true route the position through
            // WorldGenerator.GetCorrectedSpawnPosition; otherwise the rotated position is returned
            // as is.
            return correctHeightByObstacles ? WorldGenerator.GetCorrectedSpawnPosition(pureGlobalPosition) : pureGlobalPosition;
        }
    }

    #region POOCHO

    /// <summary>
    /// Base of the placement entries. LocalSpawnPosition scales relativePosition by chunk length
    /// along forward and track by chunk width along right. For example, 0.5 on a 20-long chunk in
    /// track -1 with width 2.5 gives (-2.5, 0, 10).
    /// </summary>
    [Serializable]
    public class OnChunkEntry
    {
        /// <summary>
        /// Position in track along track
        /// from [0 (chunk start) to 1 (chunk end)] 
        /// </summary>
        public float relativePosition;

        /// <summary>
        /// Track position from -1 (left), 0 (middle) to 1 (right)
        /// Why float? Animation clip property cannot be of type int 
        /// </summary>
        public float track;

        //WARNING - DEPRECATED
        public float minDifficultyToSpawn;

        //WARNING - DEPRECATED
        public float maxDifficultyToSpawn;

        /// <summary>
        /// Takes track as an int and stores it in the float field.
        /// </summary>
        public OnChunkEntry(float relativePosition, int track, float minDifficultyToSpawn, float maxDifficultyToSpawn)
        {
            this.relativePosition = relativePosition;
            this.track = track;
            this.minDifficultyToSpawn = minDifficultyToSpawn;
            this.maxDifficultyToSpawn = maxDifficultyToSpawn;
        }

        /// <summary>
        /// Gets local position of entry (not corrected) in chunk
        /// </summary>
        /// <param name="chunkLength">Length of Chunk this entry laid on</param>
        /// <param name="chunkWidth">Width of Chunk this entry laid on</param>
        /// <returns></returns>
        public Vector3 LocalSpawnPosition(float chunkLength, float chunkWidth) =>
            relativePosition * chunkLength * Vector3.forward + track * Vector3.right * chunkWidth;
    }

    [Serializable]
    public class ObstacleEntry : OnChunkEntry
    {
        /// <summary>
        /// FormerlySerializedAs keeps assets saved under the field name Prop loading into this
        /// field; the same attribute is used on EnemyEntry and DynamicObstacleEntry.
        /// </summary>
        [FormerlySerializedAs("Prop")]
        public Obstacle obstacle;

        public string obstacleName;
        public bool correctsRespawn;
        public int spawnTrack;
        public bool damagesInvincibility;

        public float spawnDistance = 5f;

        public ObstacleEntry(Obstacle obstacle, float relativePosition, int track, float minDifficultyToSpawn,
            float maxDifficultyToSpawn) : base(relativePosition, track, minDifficultyToSpawn, maxDifficultyToSpawn)
        {
            this.obstacle = obstacle;
        }
    }

    [Serializable]
    public class EnemyEntry : OnChunkEntry
    {
        [FormerlySerializedAs("Prop")]
        public Enemy enemy;

        public string enemyName;

        public EnemyEntry(Enemy enemy, float relativePosition, int track, float minDifficultyToSpawn,
            float maxDifficultyToSpawn) : base(relativePosition, track, minDifficultyToSpawn, maxDifficultyToSpawn)
        {
            this.enemy = enemy;
        }
    }

    [Serializable]
    public class TrackBlockerEntry : OnChunkEntry
    {
        public bool blockLeft;
        public bool blockMid;
        public bool blockRight;
        public bool blockJump;

        public bool blockSlide;


        /// <summary>
        /// Builds a new list on each read, ordered -1, 0, 1 to match the track numbering of
        /// OnChunkEntry. The jump and slide flags are not reflected in it.
        /// </summary>
        public List<int> BlockedTracks
        {
            get
            {
                List<int> blockedTracks = new List<int>();
                if (blockLeft)
                    blockedTracks.Add(-1);
                if (blockMid)
                    blockedTracks.Add(0);
                if (blockRight)
                    blockedTracks.Add(1);
                return blockedTracks;
            }
        }


        /// <summary>
        /// A blocker covers lanes through its flags, so its base track is fixed at 0 and its
        /// difficulty range at 0 to 1.
        /// </summary>
        public TrackBlockerEntry(float relativePosition, bool blockLeft, bool blockMid, bool blockRight,
            bool blockJump = false, bool blockSlide = false) : base(relativePosition, 0, 0, 1)
        {
            this.blockLeft = blockLeft;
            this.blockMid = blockMid;
            this.blockRight = blockRight;
            this.blockJump = blockJump;
            this.blockSlide = blockSlide;
        }
    }

    [Serializable]
    public class BoosterEntry : OnChunkEntry
    {
        public BoosterType BoosterClass;
        public BoosterSpawnLogic SpawnLogic;
        public SpawnableChunks PresentedChunks;

        /// <summary>
        /// Built through this constructor, the booster is of type Other, always spawns, and
        /// PresentedChunks stays null.
        /// </summary>
        public BoosterEntry(float relativePosition, int track) : base(relativePosition, track, 0, 1)
        {
            this.BoosterClass = BoosterType.Other;
            this.SpawnLogic = BoosterSpawnLogic.Always;
        }

        public enum BoosterType
        {
            Magnet,
            Weapon,
            Other
        }


        public enum BoosterSpawnLogic
        {
            Always,
            ByRange,
            ByPresentedChunks
        }
    }

    [Serializable]
    public class DynamicObstacleEntry : OnChunkEntry
    {
        [FormerlySerializedAs("Prop")]
        public DynamicObstacle DynamicObstacle;

        /// <summary>
        /// Dynamic obstacles take no lane argument; their base track is fixed at 0.
        /// </summary>
        public DynamicObstacleEntry(DynamicObstacle obstacle, float relativePosition, float minDif, float maxDif) : base(
            relativePosition, 0, minDif, maxDif)
        {
            DynamicObstacle = obstacle;
        }
    }

    [Serializable]
    public class OptionalPlatformEntry : OnChunkEntry
    {
        public OptionalPlatform Platform;

        public OptionalPlatformEntry(OptionalPlatform platform, float relativePosition, int track,
            float minDifficultyToSpawn,
            float maxDifficultyToSpawn) : base(relativePosition, track, minDifficultyToSpawn, maxDifficultyToSpawn)
        {
            Platform = platform;
        }
    }

    [Serializable]
    public class CoinPositionEntry
    {
        // WARNING - DEPRECATED - use OnChunkEntry
        public Vector3 CoinPosition;

        // WARNING - DEPRECATED - use OnChunkEntry
        public float MinDifficultyToSpawn;

        [SerializeField] public float MaxDifficultyToSpawn = 1;

        public CoinPositionEntry(Vector3 coinPosition, float minDifficultyToSpawn, float maxDifficultyToSpawn)
        {
            CoinPosition = coinPosition;
            MinDifficultyToSpawn = minDifficultyToSpawn;
            MaxDifficultyToSpawn = maxDifficultyToSpawn;
        }
    }

    [Serializable]
    public class DailyPrizePositionEntry
    {
        public Vector3 PrizePosition;

        public DailyPrizePositionEntry(Vector3 prizePosition)
        {
            PrizePosition = prizePosition;
        }
    }

    #endregion
    /// <summary>
    /// Holds candidate successors both as chunk references and as names. The two lists are
    /// independent and are drawn from separately.
    /// </summary>
    [Serializable]
    public class SpawnableChunks
    {
        public List<Chunk> PossibleChunks = new List<Chunk>();
        public List<string> PossibleChunkNames = new List<string>();

        public Chunk NextRandomChunk => PossibleChunks.Element();
        public string NextRandomChunkName => PossibleChunkNames.Element();

        /// <summary>
        /// Returns true as soon as any name, then any chunk reference, appears in both sets. Two
        /// sets with empty lists give false.
        /// </summary>
        public bool Intersects(SpawnableChunks otherChunks)
        {
            foreach (string chunkName in PossibleChunkNames)
            {
                if (otherChunks.PossibleChunkNames.Contains(chunkName))
                    return true;
            }
            foreach (Chunk chunk in PossibleChunks)
            {
                if (otherChunks.PossibleChunks.Contains(chunk))
                    return true;
            }

            return false;
        }
    }

    [Serializable]
    public class ObstacleHashEntry
    {
        public string ObstacleName;
        public Obstacle ObstaclePrefab;
    }

    [Serializable]
    public class EnemyHashEntry
    {
        public string EnemyName;
        public Enemy EnemyPrefab;
    }

    [Serializable]
    public class ChunkHashEntry
    {
        public string ChunkName;
        public Chunk ChunkPrefab;
    }


    [Serializable]
    public class SpawnEntry
    {
        public Chunk ParentChunk { get; }
        public Vector3 Position { get; }
        public SpawnDirection SpawnDirection { get; }
        public int SpawnDirectionValue => (int) SpawnDirection - 1;

        public Chunk ChunkToSpawn { get; }

        public string ChunkNameToSpawn { get; }

        public SpawnEntry(Chunk parentChunk, Vector3 position, SpawnDirection spawnDirection)
        {
            ParentChunk = parentChunk;
            Position = position;
            SpawnDirection = spawnDirection;
            // The successor is chosen once, here, from the parent's set for the given direction,
            // so repeated reads of ChunkToSpawn give the same chunk. The name comes from a
            // separate call on the name list, and any direction other than these three throws.
            switch (SpawnDirection)
            {
                case SpawnDirection.Left:
                    ChunkToSpawn = ParentChunk.LeftNextChunks.NextRandomChunk;
                    ChunkNameToSpawn = ParentChunk.LeftNextChunks.NextRandomChunkName;
                    break;
                case SpawnDirection.Front:
                    ChunkToSpawn = ParentChunk.FrontNextChunks.NextRandomChunk;
                    ChunkNameToSpawn = ParentChunk.FrontNextChunks.NextRandomChunkName;
                    break;
                case SpawnDirection.Right:
                    ChunkToSpawn = ParentChunk.RightNextChunks.NextRandomChunk;
                    ChunkNameToSpawn = ParentChunk.RightNextChunks.NextRandomChunkName;
                    break;
                default: throw  new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Reads positions through the chunk on each access, so they follow the chunk if it moves after
    /// the entry is made.
    /// </summary>
    [Serializable]
    public class DespawnEntry
    {
        public Chunk SpawnedChunk { get; }

        public Vector3 StartGlobalPosition => SpawnedChunk.StartGlobalPosition;
        public Vector3 EndGlobalPosition => SpawnedChunk.EndGlobalPosition;

        public DespawnEntry(Chunk spawnedChunk)
        {
            SpawnedChunk = spawnedChunk;
        }
    }

    public class CoinPosition : MonoBehaviour
    {
        public float MinDifficultyToSpawn;
        public float MaxDifficultyToSpawn;
    }
}
