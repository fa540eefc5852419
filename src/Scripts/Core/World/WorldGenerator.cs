/*
 * Builds an endless track out of chunk prefabs around the player and removes it again behind them.
 * A reset spawns one tutorial or starting chunk at the origin. Every generated chunk queues spawn
 * entries for its front, left and right exits. Update turns entries that come within
 * maxGenerationDistance into new chunks, and removes chunks whose start and end are both beyond
 * maxRemovalDistance. Each new chunk is filled by SpawnPropsOnCurrentChunk with coins, obstacles,
 * enemies, blockers, boosters, prizes, dynamic obstacles and corner rotators, filtered by the
 * global difficulty coefficient. Prefabs come from inspector references or, in hash mode, from
 * name-keyed dictionaries built in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using NaughtyAttributes;
using PG.StandardExtensions;
using UnityEngine;
using Utils = PG.StandardExtensions.MathFunctions;
using Random = UnityEngine.Random;

namespace Synovik.Core.World
{
	[AddComponentMenu("Synovik/World/World generator")]
	public class WorldGenerator : MonoBehaviour
	{
		/// <summary>
		/// A queued spawn entry becomes a real chunk in Update once its position is closer to the
		/// player than this distance.
		/// </summary>
		[SerializeField] private int maxGenerationDistance		= 50;
		/// <summary>
		/// A chunk is removed once both of its ends are farther than this from the player. Queued
		/// entries are dropped at twice this distance.
		/// </summary>
		[SerializeField] private int maxRemovalDistance			= 20;
		[SerializeField] private Chunk startingChunk			= null;
		[SerializeField] private bool ignoreTutorial			= false;
		[SerializeField] private Chunk tutorialChunk			= null;
		[SerializeField] private LayerMask levelLayer;
		[SerializeField] private Currency coinPrefab			= null;
		[SerializeField] private Currency diamondPrefab			= null;
		/// <summary>
		/// Chance that a coin slot gets a diamond instead of a coin. A roll in [0, 1] is compared
		/// with it, so 0 gives only coins.
		/// </summary>
		[SerializeField] private float diamondProbability		= 0;
		[SerializeField] private TrackBlocker trackBlockerPrefab= null;
		[SerializeField] private ChunkRotator chunkRotatorPrefab= null;
		/// <summary>
		/// Spacing between coins in the non-custom layouts. A 20-unit chunk with 2.5 spacing runs i
		/// from 0 to 7 and gets 8 coins.
		/// </summary>
		[SerializeField, Range(0.1f, 10f)] private float coinDistance;
		/// <summary>
		/// Degrees per second added to the coin rotation angle that all coins share.
		/// </summary>
		[SerializeField] private float coinRotateSpeed;
		[SerializeField] private bool debugNotSpawnedCoins		= false;
		[SerializeField, Header("Chunk spawn kostils")] 
		private bool useHashesOverPrefabs						= false;
		[SerializeField] private ObstacleHashEntry[] obstacleHashes;
		[SerializeField] private EnemyHashEntry[] enemyHashes;
		[SerializeField]
		private bool useChunkHashesOverPrefabs = false;
		[SerializeField] private ChunkHashEntry[] chunkHashes;
		[SerializeField, Header("Boosters")] private PickUpBooster magnetBooster;
		[SerializeField] private PickUpBooster weaponBooster;
		[SerializeField] private List<PickUpBooster> otherBoosters;
		/// <summary>
		/// The first ByRange booster may appear on a chunk whose SpawnDistance is beyond this
		/// value. Each spawned one raises the threshold by midBoosterSpawnDistance.
		/// </summary>
		[SerializeField] private float startBoosterSpawnDistance = 1000;
		[SerializeField] private float midBoosterSpawnDistance	 = 2500;
		[SerializeField, Header("Daily prizes")] private DailyPrize dailyPrizePrefab;
		/// <summary>
		/// The first daily prize threshold is drawn between these two values in ResetChunks. Each
		/// later threshold grows by a draw between the mid values.
		/// </summary>
		[SerializeField] private float startDailyMinSpawnDistance = 500;
		[SerializeField] private float startDailyMaxSpawnDistance = 1000;
		[SerializeField] private float midDailyPrizeMinSpawnDistance = 1000;
		[SerializeField] private float midDailyPrizeMaxSpawnDistance = 5000;
		[SerializeField, Header("Entity preload")] private bool preloadEntitiesBeforeStart = false;
		/// <summary>
		/// Instance counts spawned and destroyed in Start for every prefab in the matching hash
		/// array, before the first chunk exists.
		/// </summary>
		[SerializeField, ShowIf(nameof(preloadEntitiesBeforeStart))] private int chunkPreloadCount;
		[SerializeField, ShowIf(nameof(preloadEntitiesBeforeStart))] private int enemyPreloadCount;
		[SerializeField, ShowIf(nameof(preloadEntitiesBeforeStart))] private int obstaclePreloadCount;

		public List<Chunk> GeneratedChunks => generatedChunks;
		public float CoinDistance => coinDistance;

		/// <summary>
		/// Live chunks in spawn order. RemoveOldChunk treats index 0 as the oldest.
		/// </summary>
		private List<Chunk> generatedChunks;
		/// <summary>
		/// Pending exits of live chunks, each holding its parent chunk and a global position. An
		/// entry leaves the list when its chunk is generated or when the player is far from it.
		/// </summary>
		private List<SpawnEntry> chunksToSpawn;
		/// <summary>
		/// One entry per spawned chunk, holding its start and end global positions for the distance
		/// check in Update.
		/// </summary>
		private List<DespawnEntry> chunksToDespawn;
		/// <summary>
		/// Set before props are spawned. CurrentTrackWidth and the RandomWithNoObstacles lane
		/// filter therefore read the chunk that is being filled.
		/// </summary>
		private Chunk lastSpawnedChunk = null;
		private Location currentLocation;
		/// <summary>
		/// Reset whenever a chunk from a different location spawns. The planned length is drawn
		/// inclusively, so MinLength 3 and MaxLength 5 give 3, 4 or 5.
		/// </summary>
		private int currentLocationLength, plannedLocationLength;
		private float currentBoosterSpawnDistance;
		private float currentDailyPrizeSpawnDistance;
		/// <summary>
		/// Pushed into Currency.RotateAngle every frame so all coins spin in step.
		/// </summary>
		private float currentCoinRotateAngle;
		/// <summary>
		/// Dynamic obstacles that are spawned but not yet activated. Update activates at most one
		/// per frame once the player is within its ActivationRange.
		/// </summary>
		private List<DynamicObstacle> dynamicObstaclesWaitList;
		/// <summary>
		/// Falls back to 2.5 while no chunk has been spawned, for example right after ResetChunks
		/// clears lastSpawnedChunk.
		/// </summary>
		public float CurrentTrackWidth => lastSpawnedChunk == null ? 2.5f : lastSpawnedChunk.TrackWidth;
		/// <summary>
		/// Set by ResetChunks. Gates the spawn and despawn passes in Update.
		/// </summary>
		private bool canUpdateChunks = false;
		public bool IgnoreTutorial => ignoreTutorial;
		/// <summary>
		/// Builds a new list on every call by concatenating ParentedEnemies from every live chunk,
		/// so adding to or removing from the result leaves the chunks' lists unchanged.
		/// </summary>
		public List<Enemy> CurrentEnemies
		{
			get
			{
				List<Enemy> enemies = new List<Enemy>();
				generatedChunks.ForEach(chunk => enemies.AddRange(chunk.ParentedEnemies));
				return enemies;
			}
		}
		/// <summary>
		/// Raised after a chunk is spawned, registered and filled with its props.
		/// </summary>
		public event Action<Chunk> ChunkGenerated;

		private float currentWorldAngle = 0f;
		/// <summary>
		/// Handle of the last corner-turn coroutine, kept so ResetChunks can stop a turn in
		/// progress.
		/// </summary>
		private Coroutine playerRotationCoroutine = null;
		/// <summary>
		/// Filled in Start from the inspector arrays. Dictionary.Add throws on a repeated key, so
		/// every name in each array must be unique.
		/// </summary>
		private Dictionary<string, Obstacle> obstacleDictionary;
		private Dictionary<string, Enemy> enemyDictionary;
		private Dictionary<string, Chunk> chunkDictionary;

		/// <summary>
		/// The dictionaries must exist before ResetChunks spawns the first chunk, because chunk
		/// generation and prop spawning read them in hash mode.
		/// </summary>
		private void Start()
		{
			obstacleDictionary = new Dictionary<string, Obstacle>();
			foreach (var hashEntry in obstacleHashes)
			{
				obstacleDictionary.Add(hashEntry.ObstacleName, hashEntry.ObstaclePrefab);
			}

			enemyDictionary = new Dictionary<string, Enemy>();
			foreach (var hashEntry in enemyHashes)
			{
				enemyDictionary.Add(hashEntry.EnemyName, hashEntry.EnemyPrefab);
			}
			
			chunkDictionary = new Dictionary<string, Chunk>();
			foreach (var hash in chunkHashes)
			{
				chunkDictionary.Add(hash.ChunkName, hash.ChunkPrefab);
			}

			// Preloading runs before ResetChunks, so the preloaded instances are spawned and
			// destroyed before any real chunk appears.
			if (preloadEntitiesBeforeStart)
			{
				PreloadEntities();
			}

			ResetChunks();
			currentCoinRotateAngle = 0;
		}

		private void Update()
		{
			// Spawning and removal pause whenever the player is not running. Coin rotation and
			// dynamic obstacle activation below still run every frame.
			if (canUpdateChunks && GameManager.PlayerCharacter.IsRunning)
			{
				//Spawned chunks
				for (int i = 0; i < chunksToSpawn.Count; i++)
				{
					// GenerateChunk(SpawnEntry) removes the handled entry and appends entries for
					// the new chunk's exits, so this list changes during the pass.
					var spawnEntry = chunksToSpawn[i];
					if(Vector3.Distance(spawnEntry.Position, GameManager.PlayerCharacter.transform.position) < maxGenerationDistance)
						GenerateChunk(spawnEntry);
				}
				for (int i = 0; i < chunksToSpawn.Count; i++)
				{
					var spawnEntry = chunksToSpawn[i];
					// Entries more than twice maxRemovalDistance away are discarded without
					// spawning. Exits of a branch the player passed by end up here.
					if (Vector3.Distance(spawnEntry.Position, GameManager.PlayerCharacter.transform.position) > maxRemovalDistance * 2)
					{
						chunksToSpawn.Remove(spawnEntry);
					}
				}
				//Despawned chunks
				for (int i = 0; i < chunksToDespawn.Count; i++)
				{
					var despawnEntry = chunksToDespawn[i];
					// Both ends must be out of range. A long chunk is therefore kept while the
					// player is near either end, even if the other end is far away.
					if (Vector3.Distance(despawnEntry.StartGlobalPosition, GameManager.PlayerCharacter.transform.position) > maxRemovalDistance
						&& Vector3.Distance(despawnEntry.EndGlobalPosition, GameManager.PlayerCharacter.transform.position) > maxRemovalDistance)
						RemoveChunk(despawnEntry);
				}
			}
			
			// Mathf.Repeat wraps the angle into [0, 360), so 350 plus a 20-degree step gives 10.
			currentCoinRotateAngle = Mathf.Repeat(currentCoinRotateAngle += Time.deltaTime * coinRotateSpeed, 360f);
			Currency.RotateAngle = currentCoinRotateAngle;

			// Only the first obstacle in range is activated each frame. The break ends the
			// enumeration right after removing that obstacle from the list being iterated.
			foreach (DynamicObstacle obstacle in dynamicObstaclesWaitList)
			{
				if (Vector3.Distance(obstacle.Position, GameManager.PlayerCharacter.transform.position) < obstacle.ActivationRange)
				{
					obstacle.Activate();
					dynamicObstaclesWaitList.Remove(obstacle);
					break;
				}
			}
		}

		/// <summary>
		/// Called with a corner's rotator. The first and third blocker flags swap with
		/// rotator.IsLeft, then the turn coroutine starts and its handle is kept for ResetChunks.
		/// </summary>
		public void RotateWorld(ChunkRotator rotator)
		{
			GameManager.PlayerCharacter.SetTrackBlockers(!rotator.IsLeft, true, rotator.IsLeft, false, false);
			playerRotationCoroutine = StartCoroutine(PlayerRotation(rotator));
		}

		/// <summary>
		/// Destroys every live chunk and its props, clears all queues, resets the booster and prize
		/// thresholds, and starts over from one chunk at the origin.
		/// </summary>
		public void ResetChunks()
		{
			// Stopping the turn keeps a half-finished rotation from acting on the player after the
			// world is rebuilt.
			if (playerRotationCoroutine != null)
			{
				StopCoroutine(playerRotationCoroutine);
			}
			
			lastSpawnedChunk = null;
			
			// The list is null on the first call from Start. On later calls the oldest chunk is
			// destroyed until none remain, and the despawn list is then replaced.
			if (generatedChunks != null)
			{
				while (generatedChunks.Count > 0)
				{
					RemoveOldChunk();
				}
			}

			generatedChunks = new List<Chunk>();
			chunksToSpawn = new List<SpawnEntry>();
			chunksToDespawn = new List<DespawnEntry>();
			dynamicObstaclesWaitList = new List<DynamicObstacle>();
			canUpdateChunks = true;
			currentBoosterSpawnDistance = startBoosterSpawnDistance;
			currentDailyPrizeSpawnDistance = Random.Range(startDailyMinSpawnDistance, startDailyMaxSpawnDistance);
			GenerateChunk();
		}

		/// <summary>
		/// Uses tutorialChunk only when PlayerDataManager exists, its tutorial is not passed and
		/// ignoreTutorial is off. Otherwise, including in tests without the manager, startingChunk
		/// is spawned at the origin with yaw 0 and distance 0.
		/// </summary>
		private void GenerateChunk()
		{
			Chunk chunkToSpawn = ManagerSingleton<PlayerDataManager>.IsInstantiated && //For tests
			                     !ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed
			                     && !ignoreTutorial ? tutorialChunk : startingChunk;
			
			GenerateChunk(chunkToSpawn, Vector3.zero, 0, 0);
		}
		
		/// <summary>
		/// Rotation is the parent's yaw plus SpawnDirectionValue times 90, so a parent at 90
		/// degrees with a value of 1 gives 180. SpawnDistance adds the parent's forward length to
		/// the parent's distance, so 40 plus 20 gives 60. Distance therefore accumulates along the
		/// path.
		/// </summary>
		private void GenerateChunk(SpawnEntry spawnEntry)
		{
			// On a missing name the entry is left queued and retried every frame until Update
			// drops it for being farther than twice maxRemovalDistance.
			if (useChunkHashesOverPrefabs && !chunkDictionary.ContainsKey(spawnEntry.ChunkNameToSpawn))
			{
				Debug.LogWarning($"Chunk {spawnEntry.ParentChunk} missing chunk name on direction {spawnEntry.SpawnDirection}, got: {spawnEntry.ChunkNameToSpawn}");
				return;
			}
			GenerateChunk(useChunkHashesOverPrefabs ?
					chunkDictionary[spawnEntry.ChunkNameToSpawn]
				: spawnEntry.ChunkToSpawn,
				spawnEntry.Position,
				spawnEntry.ParentChunk.Rotation.eulerAngles.y + spawnEntry.SpawnDirectionValue * 90,
				spawnEntry.ParentChunk.SpawnDistance + 
				spawnEntry.ParentChunk.ForwardDirection.magnitude);
			chunksToSpawn.Remove(spawnEntry);
		}

		/// <summary>
		/// Entering a new Location draws a fresh planned length. The spawned chunk is parented
		/// under this generator and registered for removal before anything else.
		/// </summary>
		private void GenerateChunk(Chunk chunkToSpawn, Vector3 position, float rotationAngle, float spawnDistance)
		{
			if (chunkToSpawn.Location != currentLocation)
			{
				currentLocation = chunkToSpawn.Location;
				plannedLocationLength = Random.Range(currentLocation.MinLength, currentLocation.MaxLength + 1);
				currentLocationLength = 0;
			}
			Chunk spawnedChunk = chunkToSpawn.Spawn(position, Quaternion.Euler(0, rotationAngle, 0), transform) as Chunk;
			spawnedChunk.SpawnDistance = spawnDistance;
			lastSpawnedChunk = spawnedChunk;
			chunksToDespawn.Add(new DespawnEntry(spawnedChunk));
			// The front exit needs a next chunk, by reference or by name depending on the mode.
			// Left and right exits depend only on the prefab's flags. Exit positions are taken
			// from the spawned instance, so they are in world space.
			if (!useChunkHashesOverPrefabs && chunkToSpawn.FrontNextChunks.NextRandomChunk != null 
				|| useChunkHashesOverPrefabs && chunkToSpawn.FrontNextChunks.NextRandomChunkName != "")
				chunksToSpawn.Add(new SpawnEntry(spawnedChunk, spawnedChunk.GetGlobalSpawnPosition(spawnedChunk.EndLocalPosition, false), SpawnDirection.Front));
			if (chunkToSpawn.HasLeftChunk)
				chunksToSpawn.Add(new SpawnEntry(spawnedChunk, spawnedChunk.GetGlobalSpawnPosition(spawnedChunk.LeftChunkPosition.localPosition, false), SpawnDirection.Left));
			if (chunkToSpawn.HasRightChunk)
				chunksToSpawn.Add(new SpawnEntry(spawnedChunk, spawnedChunk.GetGlobalSpawnPosition(spawnedChunk.RightChunkPosition.localPosition, false), SpawnDirection.Right));
			// The chunk and its exits are registered before props are spawned.
			// SpawnPropsOnCurrentChunk reads this chunk's queued exits for ByPresentedChunks
			// boosters.
			generatedChunks.Add(spawnedChunk);
			SpawnPropsOnCurrentChunk(spawnedChunk);
			spawnedChunk.ResetDynamicObstacles();
			ChunkGenerated?.Invoke(spawnedChunk);
		}
		
		/// <summary>
		/// Returns early when the entry is no longer in the despawn list, so the same entry never
		/// destroys its chunk twice.
		/// </summary>
		private void RemoveChunk(DespawnEntry despawnEntry)
		{
			if(!chunksToDespawn.Remove(despawnEntry)) return;
			generatedChunks.Remove(despawnEntry.SpawnedChunk);
			despawnEntry.SpawnedChunk.DestoryParentedProps();
			despawnEntry.SpawnedChunk.Destroy();
		}

		/// <summary>
		/// Indexing position 0 throws on an empty list, so callers must check the count first as
		/// ResetChunks does. Props are destroyed before the chunk itself. The despawn list is left
		/// unchanged.
		/// </summary>
		[ContextMenu("Delete first chunk")]
		public void RemoveOldChunk()
		{
			var chunk = generatedChunks[0];
			if (!generatedChunks.Remove(chunk)) return;
			chunk.DestoryParentedProps();
			chunk.Destroy();
		}

		private void PreloadEntities()
		{
			foreach (var hash in chunkHashes)
			{
				PreloadEntity(hash.ChunkPrefab, chunkPreloadCount);
			}

			foreach (var hash in obstacleHashes)
			{
				PreloadEntity(hash.ObstaclePrefab, obstaclePreloadCount);
			}
			
			foreach (var hash in enemyHashes)
			{
				PreloadEntity(hash.EnemyPrefab, enemyPreloadCount);
			}
		}
		
		/// <summary>
		/// A null prefab is skipped. All count instances are spawned before any is destroyed, so
		/// that many exist at the same moment, placed at (0, 0, -500).
		/// </summary>
		private void PreloadEntity<T>(T entity, int count) where T : PG.ObjectPooling.PoolableObject
		{
			if (entity == null) return;
			
			List<T> spawned = new List<T>();
			for (int i = 0; i < count; i++)
			{
				spawned.Add(entity.Spawn(-Vector3.forward * 500) as T);
			}
			spawned.ForEach(ent => ent.Destroy());
		}
		
		/// <summary>
		/// Every difficulty check here is inclusive on both ends, so a coefficient of 2 passes a
		/// range of 1 to 2.
		/// </summary>
		private void SpawnPropsOnCurrentChunk(Chunk chunk)
		{
			Vector3 startPos = chunk.StartGlobalPosition;
			// Straight-line length from start to end. Entry positions use it to turn relative
			// values into distances.
			var chunkLength = (chunk.EndGlobalPosition - chunk.StartGlobalPosition).magnitude;

			foreach (var platformEntry in chunk.OptionalPlatformEntriesEntries)
			{
				if (platformEntry.Platform != null)
				{
					bool stateNeeded = GameManager.DifficultyCoefficent >= platformEntry.minDifficultyToSpawn
					                   && GameManager.DifficultyCoefficent <= platformEntry.maxDifficultyToSpawn;
					platformEntry.Platform.SetState(stateNeeded);
				}
			}
			
			if (chunk.SpawnOptions != TrackSpawnOptions.None)
			{
				// Custom positions are relative to the chunk start and rotated by the chunk. Coins
				// within 0.1 of y = 0 are snapped to the ground by raycast, while raised ones keep
				// their height.
				if (chunk.SpawnOptions == TrackSpawnOptions.Custom)
				{
					foreach (var coinPositionEntry in chunk.CoinPositionEntries)
					{
						if(GameManager.DifficultyCoefficent >= coinPositionEntry.MinDifficultyToSpawn 
							&& GameManager.DifficultyCoefficent <= coinPositionEntry.MaxDifficultyToSpawn)
						{
							Vector3 spawnPosition = Mathf.Abs(coinPositionEntry.CoinPosition.y) < 0.1f ?
								GetCorrectedSpawnPosition(chunk.Rotation * coinPositionEntry.CoinPosition +
								                          chunk.StartGlobalPosition) :
								chunk.Rotation * coinPositionEntry.CoinPosition + chunk.StartGlobalPosition;
							Currency spawned = (Random.Range(0f, 1f) < diamondProbability ? diamondPrefab : coinPrefab).Spawn(spawnPosition) as Currency;
							chunk.ParentedCoins.Add(spawned);
							spawned.ParentChunk = chunk;
						}
						else if(debugNotSpawnedCoins)
							Debug.Log($"Coin didn't spawn. Coef: {coinPositionEntry.MinDifficultyToSpawn}. " +
							          $"GM Difficulty: {GameManager.DifficultyCoefficent}", chunk);
					}
				}
				else
				{
					// Other options pick one lane for the whole row. Coins are then laid every
					// coinDistance along the chunk's forward axis, each one snapped to the ground.
					Vector3 middlePosition = GetRandomTrackCoordinate(chunk.SpawnOptions);
					for (int i = 0; i < chunkLength / coinDistance; i++)
					{
						Currency spawned = (Random.Range(0f, 1f) < diamondProbability ? diamondPrefab : coinPrefab).Spawn(GetCorrectedSpawnPosition(startPos +
							(chunk.Rotation * Vector3.forward) * i * coinDistance
							+ chunk.Rotation * middlePosition)) as Currency;
						chunk.ParentedCoins.Add(spawned);
						spawned.ParentChunk = chunk;
					}
				}
			}

			// An entry with no usable prefab for the current mode logs a warning and is skipped
			// before its difficulty is checked.
			foreach (var obstacleEntry in chunk.obstacleArray)
			{
				if(useHashesOverPrefabs && !obstacleDictionary.ContainsKey(obstacleEntry.obstacleName)
				   || !useHashesOverPrefabs && obstacleEntry.obstacle == null)
				{
					Debug.LogWarning($"Chunk <color=yellow>{chunk.name}</color> settings missing obstacle prefab", chunk);
					continue;
				}
				if(GameManager.DifficultyCoefficent >= obstacleEntry.minDifficultyToSpawn
					&& GameManager.DifficultyCoefficent <= obstacleEntry.maxDifficultyToSpawn)
				{
					// The local position is scaled by chunkLength and CurrentTrackWidth. Because
					// lastSpawnedChunk is already this chunk, that width is this chunk's own
					// width.
					Vector3 obstacleSpawnPosition =
						chunk.GetGlobalSpawnPosition(obstacleEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), true);
					Obstacle spawnedObstacle =
						(useHashesOverPrefabs ? obstacleDictionary[obstacleEntry.obstacleName] : obstacleEntry.obstacle).Spawn(obstacleSpawnPosition, chunk.Rotation) as Obstacle;
					chunk.ParentedObstacles.Add(spawnedObstacle);
					spawnedObstacle.ParentedChunk = chunk;
					spawnedObstacle.SetObstacleProperties(obstacleEntry.correctsRespawn, obstacleEntry.spawnTrack,
						obstacleEntry.spawnDistance, obstacleEntry.damagesInvincibility);
				}
				else
				{
					Debug.Log($"Enemy {(obstacleEntry.obstacle != null ? obstacleEntry.obstacle.name : obstacleEntry.obstacleName)} didn't spawn. " +
					          $"Coef: {obstacleEntry.minDifficultyToSpawn}. " +
					          $"GM Difficulty: {GameManager.DifficultyCoefficent}", chunk);
				}
			}
			
			foreach (var enemyEntry in chunk.enemyArray)
			{
				if(useHashesOverPrefabs && !enemyDictionary.ContainsKey(enemyEntry.enemyName) ||
				   !useHashesOverPrefabs && enemyEntry.enemy == null)
				{
					Debug.LogWarning($"Chunk <color=yellow>{chunk.name}</color> settings missing enemy prefab", chunk);
					continue;
				}
				if(GameManager.DifficultyCoefficent >= enemyEntry.minDifficultyToSpawn
					&& GameManager.DifficultyCoefficent <= enemyEntry.maxDifficultyToSpawn)
				{
					Vector3 enemySpawnPosition =
						chunk.GetGlobalSpawnPosition(enemyEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), true);
					Enemy spawnedEnemy =
						(useHashesOverPrefabs ? enemyDictionary[enemyEntry.enemyName] : enemyEntry.enemy).Spawn(enemySpawnPosition, chunk.Rotation) as Enemy;
					spawnedEnemy.Initialize(enemyEntry.track);
					spawnedEnemy.ParentChunk = chunk;
					chunk.ParentedEnemies.Add(spawnedEnemy);
				}
				else
				{
					Debug.Log($"Enemy {(enemyEntry.enemy != null ? enemyEntry.enemy.name : enemyEntry.enemyName)} didn't spawn. " +
						  $"Coef: {enemyEntry.minDifficultyToSpawn}. " +
						  $"GM Difficulty: {GameManager.DifficultyCoefficent}", chunk);
				}
			}

			// relativePosition is a fraction of the chunk length along its forward axis. A value
			// of 0.5 on a 30-unit chunk lands 15 units from the start before ground snapping.
			foreach (var trackBlockerEntry in chunk.trackBlockerArray)
			{
				TrackBlocker spawnedTrackBlocker = trackBlockerPrefab.Spawn(
					GetCorrectedSpawnPosition(startPos + (trackBlockerEntry.relativePosition * chunkLength
					* (chunk.Rotation * Vector3.forward))), chunk.Rotation) as TrackBlocker;
				spawnedTrackBlocker.blockLeft = trackBlockerEntry.blockLeft;
				spawnedTrackBlocker.blockMid = trackBlockerEntry.blockMid;
				spawnedTrackBlocker.blockRight = trackBlockerEntry.blockRight;
				spawnedTrackBlocker.blockJump = trackBlockerEntry.blockJump;
				spawnedTrackBlocker.blockSlide = trackBlockerEntry.blockSlide;
				chunk.ParentedTrackBlockers.Add(spawnedTrackBlocker);
			}
			
			// Boosters marked Always need only the difficulty range.
			foreach (var boosterEntry in chunk.boostersArray
				.Where(entry => entry.SpawnLogic == BoosterEntry.BoosterSpawnLogic.Always))
			{
				if (GameManager.DifficultyCoefficent >= boosterEntry.minDifficultyToSpawn
				    && GameManager.DifficultyCoefficent <= boosterEntry.maxDifficultyToSpawn)
				{
					PickUpBooster spawnedBooster = GetCorrectBooster(boosterEntry).Spawn(chunk.GetGlobalSpawnPosition(
						boosterEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), false),
						chunk.Rotation) as PickUpBooster;
					chunk.ParentedPickUpBoosters.Add(spawnedBooster);
				}
			}

			// Names and references of this chunk's queued exits. A ByPresentedChunks booster
			// spawns only when its PresentedChunks intersect them.
			var spawnableChunks = new SpawnableChunks()
			{
				PossibleChunkNames = chunksToSpawn.Where(entry => entry.ParentChunk == chunk)
					.Select(entry => entry.ChunkNameToSpawn).ToList(),
				PossibleChunks = chunksToSpawn.Where(entry => entry.ParentChunk == chunk)
					.Select(entry => entry.ChunkToSpawn).ToList()
			};

			foreach (var boosterEntry in chunk.boostersArray
				.Where(entry => entry.SpawnLogic == BoosterEntry.BoosterSpawnLogic.ByPresentedChunks))
			{
				if (GameManager.DifficultyCoefficent >= boosterEntry.minDifficultyToSpawn
				    && GameManager.DifficultyCoefficent <= boosterEntry.maxDifficultyToSpawn
				    && spawnableChunks.Intersects(boosterEntry.PresentedChunks))
				{
					PickUpBooster spawnedBooster = GetCorrectBooster(boosterEntry).Spawn(chunk.GetGlobalSpawnPosition(
							boosterEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), false),
						chunk.Rotation) as PickUpBooster;
					chunk.ParentedPickUpBoosters.Add(spawnedBooster);
				}
			}

			// Only one ByRange booster is chosen at random, and only on a chunk past the
			// threshold. With the defaults, a chunk at 1020 passes 1000 and raises the threshold
			// to 3500. The threshold grows only when a booster spawns.
			if (currentBoosterSpawnDistance < chunk.SpawnDistance)
			{
				var randomAbilities = chunk.boostersArray.Where(entry => entry.SpawnLogic == BoosterEntry.BoosterSpawnLogic.ByRange
				    && GameManager.DifficultyCoefficent >= entry.minDifficultyToSpawn
				    && GameManager.DifficultyCoefficent <= entry.maxDifficultyToSpawn).ToArray();
				if (randomAbilities.Length != 0 && otherBoosters.Count > 0)
				{
					int index = Random.Range(0, randomAbilities.Length);
					PickUpBooster spawnedBooster = GetCorrectBooster(randomAbilities[index]).Spawn(chunk.GetGlobalSpawnPosition(
						randomAbilities[index].LocalSpawnPosition(chunkLength, CurrentTrackWidth), false),
						chunk.Rotation) as PickUpBooster;
					chunk.ParentedPickUpBoosters.Add(spawnedBooster);
					currentBoosterSpawnDistance += midBoosterSpawnDistance;
				}
			}

			// The Shop is searched for on every chunk. A prize needs the shop, a passed threshold,
			// at least one prize position and permission from DailyRewards. One random position is
			// used.
			var shop = FindObjectOfType<Shop>();
			if (shop != null 
			    && currentDailyPrizeSpawnDistance < chunk.SpawnDistance
			    && chunk.DailyPrizePositionEntries.Length != 0
			    && shop.DailyRewards.CanSpawnMoreDailyPrizes)
			{
				DailyPrize spawned = dailyPrizePrefab.Spawn(chunk.StartGlobalPosition +
					chunk.Rotation * chunk.DailyPrizePositionEntries[Random.Range(0,
						chunk.DailyPrizePositionEntries.Length)].PrizePosition,
					chunk.Rotation) as DailyPrize;
				chunk.ParentedDailyPrizes.Add(spawned);
				currentDailyPrizeSpawnDistance += Random.Range(midDailyPrizeMinSpawnDistance, midDailyPrizeMaxSpawnDistance);
			}

			// In-range dynamic obstacles wait in dynamicObstaclesWaitList for Update to activate
			// them. Out-of-range entries instead deactivate the object the entry references.
			foreach (var dynamicObstacleEntry in chunk.DynamicObstacles)
			{
				if (dynamicObstacleEntry.DynamicObstacle != null)
				{
					if(GameManager.DifficultyCoefficent >= dynamicObstacleEntry.minDifficultyToSpawn
					    && GameManager.DifficultyCoefficent <= dynamicObstacleEntry.maxDifficultyToSpawn)
					{
						DynamicObstacle spawnedObstacle = dynamicObstacleEntry.DynamicObstacle.Spawn(
							chunk.GetGlobalSpawnPosition(
								dynamicObstacleEntry.LocalSpawnPosition(chunkLength, CurrentTrackWidth), false),
							chunk.Rotation) as DynamicObstacle;
						dynamicObstaclesWaitList.Add(spawnedObstacle);
						chunk.ParentedDynamicObstacles.Add(spawnedObstacle);	
					}
					else
					{
						dynamicObstacleEntry.DynamicObstacle.gameObject.SetActive(false);
						Debug.Log($"Dynamic obstacle {dynamicObstacleEntry.DynamicObstacle.name} didn't spawn. " +
						          $"Coef: {dynamicObstacleEntry.minDifficultyToSpawn}. " +
						          $"GM Difficulty: {GameManager.DifficultyCoefficent}", chunk);
					}
				}
			}

			// The rotator is placed from the left exit projected onto the track centre line,
			// shifted by radius plus track width, and parented to the chunk. Corner coins are used
			// as stored world positions, without chunk rotation or offset, then snapped to the
			// ground.
			if (chunk.HasLeftChunk)
			{
				float rotationRadius = chunk.LeftChunkRadius;
				Vector3 leftChunkNormal = Utils.NormalProjectionPointToLine(chunk.LeftChunkPosition.position
					, chunk.StartGlobalPosition, chunk.EndGlobalPosition) //Позиция на центре трека
				                          + (rotationRadius + chunk.TrackWidth) * 
				                          (-chunk.ForwardDirectionNormalized - chunk.RightDirectionNormalized); //Позиция на центре поворота
				Vector3 rotatorPosition = leftChunkNormal + 
				                          rotationRadius * chunk.RightDirectionNormalized //Передвигаемся к краю-точке поворота
				                          + 0.9f * chunk.ForwardDirectionNormalized; //Передвигаемся к краю-точке поворота
				Instantiate(chunkRotatorPrefab, GetCorrectedSpawnPosition(rotatorPosition), chunk.Rotation,
						chunk.transform)
					.SetState(true, rotationRadius, leftChunkNormal, chunk);
				if (chunk.SpawnCoinsOnLeftChunk)
				{
					foreach (var leftRotationCoinPosition in chunk.LeftRotationCoinPositions)
					{
						Currency spawned = (Random.Range(0f, 1f) < diamondProbability ? diamondPrefab : coinPrefab).Spawn(GetCorrectedSpawnPosition(leftRotationCoinPosition)) as Currency;
						chunk.ParentedCoins.Add(spawned);
						spawned.ParentChunk = chunk;
					}
				}
			}

			// Mirror of the left case. The sideways offsets flip sign, and the rotator is told it
			// is not a left turn.
			if (chunk.HasRightChunk)
			{
				float rotationRadius = chunk.RightChunkRadius;
				Vector3 rightChunkNormal = Utils.NormalProjectionPointToLine(chunk.RightChunkPosition.position
					, chunk.StartGlobalPosition, chunk.EndGlobalPosition) //Позиция на центре трека
				                           + (rotationRadius + chunk.TrackWidth) * 
				                           (-chunk.ForwardDirectionNormalized + chunk.RightDirectionNormalized); //Позиция на центре поворота
				
				Vector3 rotatorPosition = rightChunkNormal -
				                          rotationRadius * chunk.RightDirectionNormalized //Передвигаемся к краю-точке поворота
				                          + 0.9f * chunk.ForwardDirectionNormalized; //Передвигаемся к краю-точке поворота
				Instantiate(chunkRotatorPrefab, GetCorrectedSpawnPosition(rotatorPosition), chunk.Rotation,
						chunk.transform)
					.SetState(false, rotationRadius, rightChunkNormal, chunk);
				if (chunk.SpawnCoinsOnRightChunk)
				{
					foreach (var rightRotationCoinPosition in chunk.RightRotationCoinPositions)
					{
						Currency spawned = (Random.Range(0f, 1f) < diamondProbability ? diamondPrefab : coinPrefab).Spawn(GetCorrectedSpawnPosition(rightRotationCoinPosition)) as Currency;
						chunk.ParentedCoins.Add(spawned);
						spawned.ParentChunk = chunk;
					}
				}
			}
		}

		/// <summary>
		/// Magnet and Weapon map to single prefabs, and Other draws from otherBoosters. An unknown
		/// class throws.
		/// </summary>
		private PickUpBooster GetCorrectBooster(BoosterEntry boosterEntry)
		{
			switch (boosterEntry.BoosterClass)
			{
				case BoosterEntry.BoosterType.Magnet:
					return magnetBooster;
				case BoosterEntry.BoosterType.Weapon:
					return weaponBooster;
				case BoosterEntry.BoosterType.Other:
					return otherBoosters.Element();
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
		/// <summary>
		/// Lanes -1, 0 and 1 are scaled by CurrentTrackWidth along local right, so width 2.5 and
		/// lane 1 give (2.5, 0, 0). RandomWithNoObstacles drops lanes used by lastSpawnedChunk's
		/// obstacle entries and falls back to all three if none remain. Every case then jumps to
		/// Random for the pick.
		/// </summary>
		private Vector3 GetRandomTrackCoordinate(TrackSpawnOptions spawnOptions)
		{
			var possibleTracks = new List<int>() { -1, 0, 1 };
			switch (spawnOptions)
			{
				case TrackSpawnOptions.RandomWithNoObstacles:
					possibleTracks.RemoveAll(i => lastSpawnedChunk.obstacleArray.Select(entry => (int) entry.track).ToList()
						.Contains(i));
					if (possibleTracks.Count == 0)
						possibleTracks = new List<int>() { -1, 0, 1 };
					goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Left:
					possibleTracks = new List<int>() { -1 };
					goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Middle:
					possibleTracks = new List<int>() { 0 };
					goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Right:
					possibleTracks = new List<int>() { 1 };
					goto case TrackSpawnOptions.Random;
				case TrackSpawnOptions.Random:
					int index = Random.Range(0, possibleTracks.Count);
					return Vector3.right * possibleTracks[index] * CurrentTrackWidth;
				default:
					throw new ArgumentOutOfRangeException(nameof(spawnOptions), spawnOptions, null);
			}
		}
		
		/// <summary>
		/// Duration is the quarter-circle arc length divided by speed, so radius 4 at speed 10
		/// takes about 0.63 s. Each frame turns the player by its share of 90 degrees, capped by
		/// the angle left. Afterwards the yaw is snapped to the start yaw plus or minus 90 to
		/// remove drift. The player's own movement is overridden for the whole turn.
		/// </summary>
		private IEnumerator PlayerRotation(ChunkRotator rotator)
		{
			GameManager.PlayerCharacter.MovementOverriden = true;
			float rotationSign = rotator.IsLeft ? -1 : 1;
			float rotationDuration = rotator.Radius * Mathf.PI / 2 / GameManager.PlayerCharacter.CurrentSpeed;
			float currentRotationTime = 0;
			float rotationAngleLeft = 90 * rotationSign;
			float expectedPlayerRotation = GameManager.PlayerCharacter.transform.rotation.eulerAngles.y + rotationAngleLeft;
			
			while (currentRotationTime < rotationDuration)
			{
				currentRotationTime += Time.deltaTime;
				float angleToRotate = rotationSign * Mathf.Min(90 * Time.deltaTime / rotationDuration,
					Mathf.Abs(rotationAngleLeft));
				rotationAngleLeft -= angleToRotate;
				GameManager.PlayerCharacter.transform.RotateAround(rotator.RotationPosition, Vector3.up,
					angleToRotate);
				// Yields once per frame, after rendering.
				yield return new WaitForEndOfFrame();
			}

			GameManager.PlayerCharacter.SetTrackBlockers(false, false,
				false, false,false);
			Vector3 currentPlayerRotation = GameManager.PlayerCharacter.transform.rotation.eulerAngles;
			GameManager.PlayerCharacter.transform.rotation = Quaternion.Euler(currentPlayerRotation.SetY(expectedPlayerRotation));
			GameManager.PlayerCharacter.MovementOverriden = false;
		}

		/// <summary>
		/// Casts 20 units down from 10 above the point against levelLayer, so ground within 10
		/// units above or below is hit. On a miss it draws a blue debug ray for 2 seconds and
		/// returns the input unchanged. The layer is read from GameManager.WorldGenerator, so that
		/// instance must be set.
		/// </summary>
		public static Vector3 GetCorrectedSpawnPosition(Vector3 defaultPosition)
		{
			if (Physics.Raycast(defaultPosition + Vector3.up * 10, Vector3.down, out var hit, 20, GameManager.WorldGenerator.levelLayer.value))
			{
				return hit.point;
			}
			Debug.DrawRay(defaultPosition + Vector3.up * 10, Vector3.down * 20, Color.blue, 2);
			return defaultPosition;
		}
	}
}
