/*
 * Checks run rules as facts and data-driven theories: restarts after a death, damage while
 * invincible, how a zombie kill is counted, where track blockers push the runner, chunk spawn and
 * removal distances, spawn difficulty ranges and coin placement beside obstacles. Each test builds
 * on RunTestBase's seeded random and chunk helpers. The static GameScenes import names buttons and
 * screens directly, and Manager is Synovik.Core.GameManager.
 */
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.World;
using UnityEngine;
using Xunit;
using static Example.GameScenes;
using Manager = Synovik.Core.GameManager;

namespace Game.Tests
{
    public class RunRulesTests : RunTestBase
    {
        [Fact]
        public void Restart_ForAnAdOnlyOnceAndNotWhenItFails_ForDiamondsOnlyWithEnough()
        {
            StartRun();
            Die();
            Assert.True(AdRestartButton.interactable);
            Advertisements.Instance.WillFail = true;
            // Invoking onClick runs the listeners whatever the button's interactable state, so
            // these calls test the handlers' own rules. Here the failed ad leaves the defeat
            // screen up and the game paused.
            AdRestartButton.onClick.Invoke();
            Assert.True(DefeatScreen.Active && Manager.IsPaused);

            Advertisements.Instance.WillFail = false;
            AdRestartButton.onClick.Invoke();
            // A successful ad resumes the run with all 3 lives and counts one watched ad.
            Assert.Equal((false, 3, 1), (Manager.IsPaused, Runner.NumberOfLives, Stats.AdsWatched));

            Die();
            // After the second death the ad restart is gone, and the diamond restart, still priced
            // 5, is disabled; invoking it anyway keeps the defeat screen.
            Assert.False(AdRestartButton.interactable || RestartButton.interactable);
            Assert.Equal("5", RestartCostText.text);
            RestartButton.onClick.Invoke();
            Assert.True(DefeatScreen.Active && Manager.IsPaused);
        }

        [Theory]
        [InlineData("Zombie", false, 2)]
        [InlineData("Pit", false, 2)]
        [InlineData("Pit", true, 0)]
        public void Damage_WhileInvincible_OnlyFromObstaclesThatDamageInvincibility(string second, bool damagesInvincibility, int lives)
        {
            StartRun();
            // Waits until both an obstacle chunk and a zombie chunk are ahead and the runner can
            // be hurt.
            RunUntil(() => Ahead("Barriers") != null && Ahead("Zombies") != null && !Runner.IsInvincible);
            var pit = Prop(Ahead("Barriers"), "Pit");
            // The last argument decides whether the pit can hurt an invincible runner.
            pit.SetObstacleProperties(false, 0, 0, damagesInvincibility);
            Touch(Part(Prop(Ahead("Barriers"), "Barrier")));
            // The barrier costs one life, 3 to 2, and makes the runner invincible.
            Assert.True(Runner.IsInvincible);

            if (second == "Pit") Touch(Part(pit));
            else Touch(Zone(Ahead("Zombies").ParentedEnemies[0], "HitZone"));
            // The zombie and the ordinary pit leave 2 lives, while the pit that damages
            // invincibility takes both, ending at 0.
            Assert.Equal(lives, Runner.NumberOfLives);
        }

        [Theory]
        [InlineData("slide", 0, 1, 0)]
        [InlineData("swipe", 0, 0, 1)]
        [InlineData("frozen", 0, 0, 0)]
        public void Zombie_MetSlidingSwipingOrFrozen_IsKilledAndCountedByThatMove(string move, int byJump, int bySlide, int bySwipe)
        {
            StartRun();
            var zombie = NextChunk("Zombies").ParentedEnemies[0];
            // A downward swipe slides and a leftward one changes track; the frozen case makes no
            // move.
            if (move == "slide") Swipe(new Vector2(0, -300));
            if (move == "swipe") Swipe(new Vector2(-300, 0));
            if (move == "frozen") zombie.Freeze();
            // One frame lets the move take effect before the hit zone is touched.
            UnityHost.Frame();
            Touch(Zone(zombie, "HitZone"));
            Assert.False(zombie.gameObject.activeSelf);
            Assert.Equal((3, 1), (Runner.NumberOfLives, Stats.NormalZombiesKilled));
            // A sliding kill counts by slide, a swiping one by swipe, and a frozen one by none; no
            // case counts by jump, and lives stay at 3 in all three.
            Assert.Equal((byJump, bySlide, bySwipe), (Stats.ZombiesKilledByJump, Stats.ZombiesKilledBySlide, Stats.ZombiesKilledBySwipe));
        }

        [Theory]
        [InlineData(-1, true, false, false, 0)]
        [InlineData(0, false, true, false, 1)]
        [InlineData(1, false, false, true, 0)]
        [InlineData(0, false, true, true, -1)]
        [InlineData(1, true, false, false, 1)]
        [InlineData(0, true, true, true, 0)]
        public void TrackBlocker_MovesTheRunnerOffABlockedTrack(int track, bool left, bool mid, bool right, int expected)
        {
            StartRun();
            var blocker = NextChunk("Barriers").ParentedTrackBlockers[0];
            // A sideways swipe of 300 · track puts the runner on track -1 or 1 first; positive x
            // moves right.
            if (track != 0) Swipe(new Vector2(300 * track, 0));
            (blocker.blockLeft, blocker.blockMid, blocker.blockRight) = (left, mid, right);
            // Touching the blocker moves the runner off a blocked track to a free one. On 0 with
            // mid and right blocked it goes to -1; with all three blocked, or with its own track
            // free, it stays.
            Touch(blocker);
            Assert.Equal(expected, Runner.CurrentTrack);
        }

        [Fact]
        public void Chunks_SpawnWithinGenerationDistance_RemovedBeyondRemovalDistance()
        {
            StartRun();
            // GeneratedChunks is the live list, so each frame's state is copied into previous, and
            // the two are compared with Except to find new and dropped chunks.
            var chunks = Manager.WorldGenerator.GeneratedChunks;
            var previous = new List<Chunk>(chunks);
            int spawned = 0, removed = 0;
            for (int frame = 0; frame < 900; frame++)
            {
                UnityHost.Frame();
                var runner = Runner.transform.position;
                foreach (var chunk in chunks.Except(previous))
                {
                    spawned++;
                    // A new chunk's start lies 49.6 to 50 units from the runner.
                    Assert.InRange(Vector3.Distance(chunk.StartGlobalPosition, runner), 49.6f, 50f);
                }
                foreach (var chunk in previous.Except(chunks))
                {
                    removed++;
                    // A dropped chunk's end lies 60 to 60.4 units from the runner, and the chunk
                    // is deactivated.
                    Assert.InRange(Vector3.Distance(chunk.EndGlobalPosition, runner), 60f, 60.4f);
                    Assert.False(chunk.gameObject.activeSelf);
                }
                previous = new List<Chunk>(chunks);
            }
            // 900 frames must see at least 4 spawns and 2 removals, so the range checks above are
            // not vacuous.
            Assert.True(spawned >= 4 && removed >= 2, $"{spawned} spawned, {removed} removed");
        }

        [Theory]
        [InlineData(0f, 0.5f, 0.3f, 1)]
        [InlineData(0.5f, 1f, 0.3f, 0)]
        [InlineData(0f, 0.5f, 0.7f, 0)]
        public void SpawnEntry_SpawnsOnlyWithinItsDifficultyRange(float min, float max, float difficulty, int zombies)
        {
            StartGame();
            // With the tutorial marked passed, Start begins an ordinary run.
            Player.TutorialPassed = true;
            (ZombieChunk.enemyArray[0].minDifficultyToSpawn, ZombieChunk.enemyArray[0].maxDifficultyToSpawn) = (min, max);
            // A flat speed curve fixes the difficulty at the given value. The zombie entry spawns
            // only when that value lies in its range: 0.3 in [0, 0.5] gives 1, while 0.3 outside
            // [0.5, 1] and 0.7 outside [0, 0.5] give 0.
            Example.GameScenes.GameManager.Set("speedCurve", new AnimationCurve(new Keyframe(0, difficulty), new Keyframe(1, difficulty)));
            StartButton.onClick.Invoke();
            var chunk = NextChunk("Zombies");
            Assert.Equal(difficulty, Manager.DifficultyCoefficent);
            Assert.Equal(zombies, chunk.ParentedEnemies.Count);
        }

        [Fact]
        public void Coins_WithTheNoObstaclesOption_AvoidTheChunksObstacleTracks()
        {
            StartGame();
            Player.TutorialPassed = true;
            CoinChunk.Set("spawnOptions", TrackSpawnOptions.RandomWithNoObstacles);
            // Two barriers on tracks -1 and 0 leave track 1 free.
            CoinChunk.obstacleArray = new[] { new ObstacleEntry(BarrierPrefab, 0.5f, -1, 0, 1), new ObstacleEntry(BarrierPrefab, 0.5f, 0, 0, 1) };
            StartButton.onClick.Invoke();
            var chunk = NextChunk("Coins");
            Assert.NotEmpty(Coins(chunk));
            // Track 1 lies at x = 2.5 (SteerBySwipes puts track -1 at -2.5), checked to three
            // decimals.
            Assert.All(Coins(chunk), coin => Assert.Equal(2.5f, coin.transform.position.x, 3));
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void Coins_WithTheNoObstaclesOption_TakeAnyTrackWhenObstaclesCoverAllThree()
        {
            StartGame();
            Player.TutorialPassed = true;
            CoinChunk.Set("spawnOptions", TrackSpawnOptions.RandomWithNoObstacles);
            // Obstacles on all three tracks leave no free one, yet coins still spawn and no error
            // is logged.
            CoinChunk.obstacleArray = new[] { -1, 0, 1 }.Select(track => new ObstacleEntry(BarrierPrefab, 0.5f, track, 0, 1)).ToArray();
            StartButton.onClick.Invoke();
            Assert.NotEmpty(Coins(NextChunk("Coins")));
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}
