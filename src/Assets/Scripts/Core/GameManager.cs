/*
 * Runs the runner game session from one scene component. Awake captures that component, and the
 * static members read the session state through it. StartGame resets the restart bookkeeping and
 * schedules the character's run after a delay. The character's Died event leads, after a further
 * delay, to a pause and the PlayerDied event. From there RestartRun respawns the player near the
 * last damaging obstacle, and play resumes through the manager's own GameRestartPressed
 * subscription. Update adds up unpaused run time and maps it through a curve to a 0–1 difficulty
 * coefficient. GameStatistics gathers the run's kills, coins, distance and rating, pushes them
 * into persistent player and statistics data, and posts analytics when a game is stopped or the
 * application quits.
 */
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using Synovik.Meta.Data;
using Synovik.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Synovik.Core
{
    [AddComponentMenu("Synovik/Game manager")]
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds between StartGame and the character starting to run; StopGame cancels this
        /// scheduled call.
        /// </summary>
        [SerializeField] private float runDelay;
        /// <summary>
        /// Seconds between the character's Died event and the pause plus PlayerDied event.
        /// </summary>
        [SerializeField] private float deathScreenDelay;
        [SerializeField] private bool startGameAutomatically;
        /// <summary>
        /// Diamond cost of the first paid restart; each later restart multiplies it, see
        /// RestartCost.
        /// </summary>
        [SerializeField] private int restartGameBaseCost;
        /// <summary>
        /// Factor applied to the restart multiplier after each paid restart. With base 5 and factor
        /// 2, successive restarts cost 5, 10 and 20.
        /// </summary>
        [SerializeField] private int restartGameCostMultiplier;
        [SerializeField] private RatingCoefficients ratingCoefficients;
        /// <summary>
        /// Run-count period used as the modulo divisor in ShouldShowAd.
        /// </summary>
        [SerializeField] private int adRestartCounter;

        [Header("Difficulty settings")]
        [SerializeField] private float accelerationDuration;
        /// <summary>
        /// Maps run time divided by accelerationDuration to the difficulty coefficient; Update
        /// clamps the output to 0..1.
        /// </summary>
        [SerializeField] private AnimationCurve speedCurve;

        /// <summary>
        /// The component registered in Awake; the static members below read and write through it.
        /// </summary>
        private static GameManager instance;

        private GameStatistics gameStatistics;
        private WorldGenerator worldGenerator;
        private RunnerCharacter runnerCharacter;

        /// <summary>
        /// StartGame sets this to 1, and it is multiplied by restartGameCostMultiplier after each
        /// paid restart.
        /// </summary>
        private int currentRestartMultiplier;
        /// <summary>
        /// Set once an ad restart is used; an ad restart is only offered before any restart in the
        /// current game.
        /// </summary>
        private bool restartedForAd;
        private int currentRestartCount;
        /// <summary>
        /// Seconds of unpaused play since StartGame; StopGame resets it.
        /// </summary>
        private float currentRunDuration;

        public static WorldGenerator WorldGenerator => instance?.worldGenerator;
        public static List<Chunk> GeneratedChunks => WorldGenerator.GeneratedChunks;
        public static float CurrentTrackWidth => WorldGenerator.CurrentTrackWidth;
        public static RunnerCharacter PlayerCharacter => instance?.runnerCharacter;
        public static GameStatistics GameStatistics => instance?.gameStatistics;
        public static RatingCoefficients RatingCoefficients => instance?.ratingCoefficients;
        public static int RestartCount => instance.currentRestartCount;
        /// <summary>
        /// Cost of the next paid restart. RestartRun charges this amount before it grows the
        /// multiplier.
        /// </summary>
        public static int RestartCost => instance.currentRestartMultiplier * instance.restartGameBaseCost;
        /// <summary>
        /// Without a PlayerDataManager, restarts are always allowed and nothing is charged.
        /// </summary>
        public static bool CanRestart => !ManagerSingleton<PlayerDataManager>.IsInstantiated ||
                                         ManagerSingleton<PlayerDataManager>.Instance.Diamonds >= RestartCost;
        /// <summary>
        /// True only when neither a paid restart nor an ad restart has happened since StartGame.
        /// </summary>
        public static bool CanRestartForAd => instance.currentRestartCount == 0 && !instance.restartedForAd;

        /// <summary>
        /// Returns 0 while no instance is registered, so it can be read before Awake has run.
        /// </summary>
        public static float CurrentRunDuration => instance == null ? 0f : instance.currentRunDuration;

        /// <summary>
        /// Value of speedCurve at the current run progress, kept in 0..1; StopGame sets it to 0.
        /// </summary>
        public static float DifficultyCoefficent { get; private set; }
        public static bool IsPaused { get; private set; }
        /// <summary>
        /// RestartRun reads this to place the respawn and then clears it.
        /// </summary>
        public static Obstacle LastDamagingObstacle { get; set; }
        
        /// <summary>
        /// True on every adRestartCounter-th run: with a counter of 3, TotalRunCount values 3, 6
        /// and 9 qualify. StartGame increments that count.
        /// </summary>
        public static bool ShouldShowAd => ManagerSingleton<StatisticsDataManager>.IsInstantiated &&
                                           ManagerSingleton<StatisticsDataManager>.Instance.TotalRunCount %
                                           instance.adRestartCounter == 0;
        
        public static event Action GameStartPressed;
        public static event Action GameRestartPressed;
        public static event Action GameStopPressed;
        public static event Action GameRatingChanged;
        public static event Action GamePausedPressed;
        public static event Action GameContinuePressed;
        public static event Action PlayerDied;

        /// <summary>
        /// Registers the first GameManager as the static instance and finds the world generator and
        /// runner character in the scene. These lookups must happen before any static accessor that
        /// uses them.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }

            worldGenerator = FindObjectOfType<WorldGenerator>();
            runnerCharacter = FindObjectOfType<RunnerCharacter>();
            gameStatistics = new GameStatistics();

            // Initializes the scene's play mode controller when one exists.
            FindObjectOfType<PlayModeContoller>()?.Init();
        }

        /// <summary>
        /// Subscriptions are made here, after every object's Awake, so PlayerCharacter has already
        /// been found.
        /// </summary>
        private void Start()
        {
            if (startGameAutomatically)
            {
                StartGame();
            }
            
            PlayerCharacter.Died += OnPlayerDeath;
            // Makes every GameRestartPressed, including the one raised at the end of RestartRun,
            // resume running and unpause.
            GameRestartPressed += OnGameReborn;
        }

        private void Update()
        {
            // Raised every frame so listeners can refresh the displayed rating.
            GameRatingChanged?.Invoke();

            // Paused time is left out of the run duration, and so out of difficulty growth.
            if (!IsPaused)
            {
                currentRunDuration += Time.deltaTime;
            }
            // Example: with accelerationDuration 120, the curve is sampled at 0.5 after 60
            // seconds. Past 120 seconds the input exceeds 1, and the curve's value there is
            // clamped to 0..1.
            DifficultyCoefficent = Mathf.Clamp01(speedCurve.Evaluate(CurrentRunDuration / accelerationDuration));
        }

        /// <summary>
        /// Begins a new game. It clears restart bookkeeping, counts the run in persistent
        /// statistics, unpauses, and schedules StartRun after runDelay while the camera moves to
        /// its default position.
        /// </summary>
        public static void StartGame()
        {
            instance.currentRestartMultiplier = 1;
            instance.restartedForAd = false;
            instance.currentRestartCount = 0;
            // Listeners of GameStartPressed run before the run duration and run count are updated.
            GameStartPressed?.Invoke();
            instance.currentRunDuration = 0;
            if (ManagerSingleton<StatisticsDataManager>.IsInstantiated)
            {
                ManagerSingleton<StatisticsDataManager>.Instance.TotalRunCount++;
            }
            IsPaused = false;
            // Unity's Invoke calls the method by name after the delay; StopGame cancels it by the
            // same name.
            instance.Invoke(nameof(StartRun), instance.runDelay);
            PlayerCharacter.CameraController.StartMovingToDefault();
        }

        private void StartRun()
        {
            PlayerCharacter.StartRunning();
        }

        /// <summary>
        /// Revives the player either by paying diamonds or, once per game, for an ad. The ad path
        /// sets restartedForAd and leaves the count and cost unchanged. The paid path charges
        /// RestartCost, grows the multiplier and increments the count.
        /// </summary>
        public static void RestartRun(bool isForAd = false)
        {
            if (!isForAd && !CanRestart)
            {
                return;
            }

            if (isForAd && !CanRestartForAd)
            {
                return;
            }
            
            if(isForAd)
            {
               instance.restartedForAd = true;
            }
            else
            {
                if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
                {
                    ManagerSingleton<PlayerDataManager>.Instance.Diamonds -= RestartCost;
                }

                // The charge happens before this line, so the first paid restart costs the base
                // price and the next costs base times the factor.
                instance.currentRestartMultiplier *= instance.restartGameCostMultiplier;

                instance.currentRestartCount++;
            }

            // An obstacle that asks for a corrected spawn moves the respawn back by
            // RespawnDistance and across by RespawnTrack lanes. Otherwise both offsets are 0.
            float respawnDistance = LastDamagingObstacle != null && LastDamagingObstacle.ShouldCorrectSpawn ? LastDamagingObstacle.RespawnDistance : 0f;
            int respawnTrack = LastDamagingObstacle != null && LastDamagingObstacle.ShouldCorrectSpawn ? LastDamagingObstacle.RespawnTrack : 0;
            // Projects the player onto the current chunk's center line when a chunk is known;
            // otherwise uses the raw position.
            Vector3 chunkPoint = PlayerCharacter.CurrentChunk != null ? PlayerCharacter.CurrentChunk.PointOnChunkLine(PlayerCharacter.transform.position) : PlayerCharacter.transform.position;
            // The lane offset is track width times the lane count along the right direction, so
            // width 2 and track -1 shift the respawn 2 units the opposite way.
            Vector3 trackOffset = (PlayerCharacter.CurrentChunk != null ? PlayerCharacter.CurrentChunk.TrackWidth * PlayerCharacter.CurrentChunk.RightDirectionNormalized : CurrentTrackWidth * PlayerCharacter.transform.right) * respawnTrack;
            var lastPosition = chunkPoint - PlayerCharacter.transform.forward * respawnDistance + trackOffset;
            // Height is zeroed so the world generator corrects a ground-level point; one unit up
            // is added afterwards.
            lastPosition.y = 0;
            lastPosition = WorldGenerator.GetCorrectedSpawnPosition(lastPosition) + Vector3.up;
            PlayerCharacter.transform.position = lastPosition;
            // Passes the respawn lane so the character's lane state matches the offset applied
            // above.
            PlayerCharacter.Initialize(respawnTrack, true);
            // The obstacle's interaction state is reset and the reference cleared, so a later
            // restart does not reuse this obstacle.
            if (LastDamagingObstacle != null)
            {
                LastDamagingObstacle.ResetInteracted();
                LastDamagingObstacle = null;
            }

            // Triggers OnGameReborn, which starts running and unpauses.
            GameRestartPressed?.Invoke();
        }

        /// <summary>
        /// Ends the game and returns to the initial state. Statistics are posted and stored first,
        /// then the pending run start is cancelled, the player and chunks are reset, and time scale
        /// is restored.
        /// </summary>
        public static void StopGame()
        {
            // Runs first, while run duration and restart count still hold this game's values for
            // the analytics event.
            GameStatistics.ApplyAndResetStatistics();

            PlayerCharacter.StopRunning();
            DifficultyCoefficent = 0f;
            instance.currentRunDuration = 0;
            instance.CancelInvoke(nameof(StartRun));
            ResetPlayerPosition();
            Time.timeScale = 1f;
            GameStopPressed?.Invoke();
        }

        /// <summary>
        /// Freezes the game by setting timeScale to 0, which also stops deltaTime-based run timing.
        /// </summary>
        public static void PauseGame()
        {
            IsPaused = true;
            Time.timeScale = 0f;
            GamePausedPressed?.Invoke();
        }

        public static void ContinueGame()
        {
            IsPaused = false;
            Time.timeScale = 1f;
            GameContinuePressed?.Invoke();
        }
        
        /// <summary>
        /// Places the character at the corrected spawn point just ahead of the origin with identity
        /// rotation, on lane 0, and resets the chunks.
        /// </summary>
        private static void ResetPlayerPosition()
        {
            PlayerCharacter.transform.SetPositionAndRotation(WorldGenerator.GetCorrectedSpawnPosition(Vector3.forward), Quaternion.identity);
            PlayerCharacter.Initialize(0, false);
            WorldGenerator.ResetChunks();
        }

        /// <summary>
        /// Handles the character's Died event. Running stops at once, and the death handling
        /// follows after deathScreenDelay.
        /// </summary>
        private static void OnPlayerDeath()
        {
            PlayerCharacter.StopRunning();

            instance.Invoke(nameof(OnFullePlayerDeath), instance.deathScreenDelay);
        }

        /// <summary>
        /// Pauses the game and raises PlayerDied; play resumes only through RestartRun or
        /// ContinueGame, or ends through StopGame.
        /// </summary>
        private void OnFullePlayerDeath()
        {
            PauseGame();
            PlayerDied?.Invoke();
        }

        private static void OnGameReborn()
        {
            PlayerCharacter.StartRunning();
            ContinueGame();
        }

        /// <summary>
        /// Posts the app-exit analytics event with the current run's values.
        /// </summary>
        private void OnApplicationQuit()
        {
            GameStatistics.ApplicationQuits();
        }
    }

    /// <summary>
    /// Rating points set in the inspector for each kind of scoring event; GameStatistics scales
    /// them by its coefficients and the rating income rate.
    /// </summary>
    [Serializable]
    public class RatingCoefficients
    {
        [SerializeField] private int zombiePrice;
        [SerializeField] private int obstaclePrice;
        [SerializeField] private int coinPrice;
        [SerializeField] private int distancePrice;

        public int ZombiePrice => zombiePrice;
        public int ObstaclePrice => obstaclePrice;
        public int CoinPrice => coinPrice;
        public int DistancePrice => distancePrice;
    }

    /// <summary>
    /// Tracks the current run's counters and rating, forwards lifetime counters to
    /// StatisticsDataManager, credits coins and diamonds to PlayerDataManager, and posts analytics.
    /// </summary>
    public class GameStatistics
    {
        /// <summary>
        /// Per-category multipliers on the RatingCoefficients prices; only zombieCoef has a setter.
        /// </summary>
        private float zombieCoef = 1;
        private float obstacleCoef = 1;
        private float coinCoef = 1;
        private float distanceCoef = 1;

        private int currentRating;
        private int zombiesKilled;
        private int obstaclesDestroyed;
        private int coinsPicked;
        private int diamondsPicked;
        private float distancePassed;
        /// <summary>
        /// Whole distance units already turned into rating, so fractional distance carries over
        /// between calls.
        /// </summary>
        private int intDistancePassed;
        /// <summary>
        /// Coins credited per pickup, and the multiplier on every rating gain;
        /// ApplyAndResetStatistics resets both to 1.
        /// </summary>
        private int coinIncomeRate = 1;
        private int ratingIncomeRate = 1;

        /// <summary>
        /// Counts games in this application session; starts at 1 and grows after each stop.
        /// </summary>
        private int runsPerAppRun = 1;

        public int Score => currentRating;
        public int CoinsPicked => coinsPicked;
        public int DiamondsPicked => diamondsPicked;
        public int CoinIncomeRate => coinIncomeRate;
        public int RatingIncomeRate => ratingIncomeRate;

        public event Action ZombieKilledEvent;
        public event Action CoinCollectedEvent;
        public event Action DiamondCollectedEvent;

        /// <summary>
        /// Raised by ApplyAndResetStatistics before the counters are cleared; the constructor
        /// subscribes PostFinishedAnalytics to it.
        /// </summary>
        public event Action StatsResetDueFullRestart;

        public event Action RateChanged;
        public event Action<bool> UIHighlight;

        public GameStatistics()
        {
            StatsResetDueFullRestart += PostFinishedAnalytics;
        }

        /// <summary>
        /// StopGame calls this. It adds distance and rating to lifetime statistics and offers the
        /// score to TryUpdateRating. It then zeroes every per-run counter and resets the income
        /// rates to 1.
        /// </summary>
        public void ApplyAndResetStatistics()
        {
            StatsResetDueFullRestart?.Invoke();

            ManagerSingleton<StatisticsDataManager>.Instance.DistancePassed += (int)distancePassed;
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                ManagerSingleton<PlayerDataManager>.Instance.TryUpdateRating(Score);
            }
            ManagerSingleton<StatisticsDataManager>.Instance.RatingCollected += Score;

            zombiesKilled = 0;
            obstaclesDestroyed = 0;
            coinsPicked = 0;
            diamondsPicked = 0;
            distancePassed = 0;
            intDistancePassed = 0;
            coinIncomeRate = 1;
            ratingIncomeRate = 1;
            currentRating = 0;

            runsPerAppRun++;
        }

        /// <summary>
        /// Every rating gain passes through here and is scaled by ratingIncomeRate, so 10 points at
        /// rate 2 add 20.
        /// </summary>
        private void RatingCollected(int value)
        {
            currentRating += ratingIncomeRate * value;
        }

        /// <summary>
        /// Shared part of the zombie kill methods; each of those first bumps its own lifetime
        /// counter.
        /// </summary>
        private void ZombieKilled()
        {
            zombiesKilled++;
            // The product is truncated to int, so price 5 with coefficient 1.5 gives 7.
            RatingCollected((int)(GameManager.RatingCoefficients.ZombiePrice * zombieCoef));

            ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilled++;
            ZombieKilledEvent?.Invoke();
        }

        public void NormalZombieKilled()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.NormalZombiesKilled++;
            ZombieKilled();
        }

        public void PatrollingZombieKilled()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.PatrollingZombiesKilled++;
            ZombieKilled();
        }

        public void ShieldZombieKilled()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.ShieldZombiesKilled++;
            ZombieKilled();
        }

        /// <summary>
        /// This and the next two methods only record the kill method in lifetime statistics and add
        /// no rating; the kill itself is counted by the type-specific methods.
        /// </summary>
        public void ZombiesKilledBySwipe()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySwipe++;
        }

        public void ZombiesKilledByJump()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledByJump++;
        }

        public void ZombiesKilledBySlide()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.ZombiesKilledBySlide++;
         }

        public void ObstacleDestroyed()
        {
            obstaclesDestroyed++;
            RatingCollected((int)(GameManager.RatingCoefficients.ObstaclePrice * obstacleCoef));
            ManagerSingleton<StatisticsDataManager>.Instance.ObstaclesDestroyed++;
        }

        /// <summary>
        /// Adds up fractional distance and adds rating only for newly completed whole units.
        /// Example: calls with 0.6 and 0.7 reach 1.3, which gives 1 unit. A further 0.9 reaches
        /// 2.2, and 2.2 minus the 1 already counted gives 1 more.
        /// </summary>
        public void DistancePassed(float distance)
        {
            distancePassed += distance;
            int newIntDistancePassed = Mathf.FloorToInt(distancePassed - intDistancePassed);
            intDistancePassed += newIntDistancePassed;
            RatingCollected((int)(GameManager.RatingCoefficients.DistancePrice * distanceCoef * newIntDistancePassed));
        }

        /// <summary>
        /// Credits coinIncomeRate gold and scales the coin rating by it, while the lifetime counter
        /// grows by one per pickup.
        /// </summary>
        public void CoinCollected()
        {
            coinsPicked += coinIncomeRate;
            ManagerSingleton<PlayerDataManager>.Instance.Gold += coinIncomeRate;
            RatingCollected((int)(GameManager.RatingCoefficients.CoinPrice * coinCoef * coinIncomeRate));
            ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollected++;
            CoinCollectedEvent?.Invoke();
        }
        
        /// <summary>
        /// Diamonds are credited one at a time and add no rating.
        /// </summary>
        public void DiamondCollected()
        {
            diamondsPicked++;
            ManagerSingleton<PlayerDataManager>.Instance.Diamonds++;
            ManagerSingleton<StatisticsDataManager>.Instance.DiamondsCollected++;
            DiamondCollectedEvent?.Invoke();
        }

        public void BoosterFound()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.BoostersFound++;
        }

        public void BoosterActivated()
        {
            ManagerSingleton<StatisticsDataManager>.Instance.BoostersActivated++;
        }

        public void SetZombieCoef(float value)
        {
            zombieCoef = value;
        }

        /// <summary>
        /// Multiplies the current rate and truncates. Applying 2 and then 0.5 returns to 1, while
        /// 1.5 on a rate of 1 stays at 1.
        /// </summary>
        public void SetCoinIncomeMultiplier(float multiplier)
        {
            coinIncomeRate = (int) (coinIncomeRate * multiplier);
            RateChanged?.Invoke();
        }

        /// <summary>
        /// Same truncating multiplication for rating gains; highlightState is forwarded to
        /// UIHighlight only when highlightUI is true.
        /// </summary>
        public void SetRatingIncomeMultiplier(float multiplier, bool highlightUI = false, bool highlightState = false)
        {
            ratingIncomeRate = (int) (ratingIncomeRate * multiplier);
            RateChanged?.Invoke();
            
            if (highlightUI)
            {
                UIHighlight?.Invoke(highlightState);
            }
        }

        /// <summary>
        /// Posts the game-finished-by-choice event. DiamondsCoef is the player's diamonds divided
        /// by the next restart cost, or 0 when that cost is not positive or there is no player
        /// data.
        /// </summary>
        public void PostFinishedAnalytics()
        {
            float diamondsRestartCoef = 0f;
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                diamondsRestartCoef = GameManager.RestartCost > 0 ? (float)ManagerSingleton<PlayerDataManager>.Instance.Diamonds / GameManager.RestartCost : 0f;
            }

            string eventName = "game_finished_by_choice";
            Analytics.CustomEvent(eventName,new Dictionary<string, object>()
            {
                {"Length",(int)distancePassed},
                {"Duration",(int)GameManager.CurrentRunDuration},
                {"Rating",Score},
                {"Coins",coinsPicked},
                {"ZombiesKilled",zombiesKilled},
                {"BoostersPicked",0},
                {"RestartsNumber",GameManager.RestartCount},
                {"DiamondsCoef",diamondsRestartCoef}
            });
        }

        /// <summary>
        /// Sends the same fields as PostFinishedAnalytics plus the character's lives and
        /// runsPerAppRun.
        /// </summary>
        public void ApplicationQuits()
        {
            float diamondsRestartCoef = 0f;
            // Here the ratio is computed only when the restart cost exceeds 1.
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated && GameManager.RestartCost > 1)
            {
                diamondsRestartCoef = (float)ManagerSingleton<PlayerDataManager>.Instance.Diamonds / GameManager.RestartCost;
            }

            string eventName = "game_finished_by_app_exit";
            Analytics.CustomEvent(eventName,new Dictionary<string, object>()
            {
                {"Length",(int)distancePassed},
                {"Duration",(int)GameManager.CurrentRunDuration},
                {"Rating",Score},
                {"Coins",coinsPicked},
                {"ZombiesKilled",zombiesKilled},
                {"BoostersPicked",0},
                {"RestartsNumber",GameManager.RestartCount},
                {"DiamondsCoef",diamondsRestartCoef},
                {"NumberOfLives",GameManager.PlayerCharacter.NumberOfLives},
                {"RunPerAppRun",runsPerAppRun}
            });
        }

    }
}
