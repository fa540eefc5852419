/*
 * Plays runs through the game loop and checks what a run does: starting, steering, collecting,
 * obstacles, zombies, death and continue, end-of-run rewards, pause and exit. RunTestBase seeds
 * Unity's random generator with 5 in its constructor, so each test sees the same world. It also
 * holds the helpers both test classes use: Ahead finds a chunk in front of the runner, NextChunk
 * runs until there is one, and Die kills the runner in a pit. Tests advance time with
 * UnityHost.Run and act through touches, swipes and button clicks.
 */
using System;
using System.Linq;
using Synovik.Core;
using Synovik.Core.Character;
using Synovik.Core.Character.Weapons;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using UnityEngine;
using Xunit;
using static Example.GameScenes;
using Manager = Synovik.Core.GameManager;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// What the run's tests share: the player's data and the props of the chunks the world spawns.
    public abstract class RunTestBase : GameTest
    {
        /// <summary>
        /// Runs once per test, so each test's world generation starts from seed 5.
        /// </summary>
        protected RunTestBase() => Random.InitState(5);

        protected static GameStatistics RunStats => Manager.GameStatistics;

        /// A chunk of that prefab that the world has spawned ahead of the runner on its way (not a turn's side chunk), within the distance.
        protected static Chunk Ahead(string prefab, float within = 100f, Func<Chunk, bool> ready = null) =>
            Manager.WorldGenerator.GeneratedChunks.LastOrDefault(c => c.name == prefab + "(Clone)" && (ready == null || ready(c)) &&
                c.Rotation == Quaternion.identity &&
                c.StartGlobalPosition.z > Runner.transform.position.z && c.StartGlobalPosition.z < Runner.transform.position.z + within);

        /// Runs until such a chunk is ahead and the runner can be hurt.
        protected static Chunk NextChunk(string prefab, float within = 100f, Func<Chunk, bool> ready = null)
        {
            // RunUntil stops with the runner not invincible, so a touch on the returned chunk's
            // props can hurt.
            RunUntil(() => Ahead(prefab, within, ready) != null && !Runner.IsInvincible);
            return Ahead(prefab, within, ready);
        }

        /// <summary>
        /// Only props named Coin(Clone) count; other entries in ParentedCoins are left out.
        /// </summary>
        protected static Currency[] Coins(Chunk chunk) => chunk.ParentedCoins.Where(c => c.name == "Coin(Clone)").ToArray();
        /// <summary>
        /// Single throws unless the chunk has exactly one prop of that name; Zone below works the
        /// same way.
        /// </summary>
        protected static Obstacle Prop(Chunk chunk, string name) => chunk.ParentedObstacles.Single(o => o.name == name + "(Clone)");
        protected static ObstaclePart Part(Component prop) => prop.GetComponentInChildren<ObstaclePart>();
        protected static DetectionZone Zone(Enemy zombie, string name) => zombie.GetComponentsInChildren<DetectionZone>().Single(z => z.name == name);

        /// Runs into the pit of the next obstacle chunk; the defeat box shows after the death delay.
        protected static void Die()
        {
            Touch(Part(Prop(NextChunk("Barriers"), "Pit")));
            // 1.1 s is past the death delay: DieAndContinue sees no pause at 0.9 s and the pause
            // at 1.1 s.
            UnityHost.Run(1.1f);
        }
    }

    public class RunTests : RunTestBase
    {
        [Fact]
        public void StartARun()
        {
            StartGame();
            Player.TutorialPassed = true;
            StartButton.onClick.Invoke();
            Assert.Same(PlayScreen, UI.CurrentScreen);
            // The runner starts moving between 0.6 and 0.8 s after Start.
            UnityHost.Run(0.6f);
            Assert.False(Runner.IsRunning);
            UnityHost.Run(0.2f);
            Assert.True(Runner.IsRunning);

            var chunks = Manager.WorldGenerator.GeneratedChunks;
            var first = chunks[0];
            // After 14 s the first chunk has been removed, and the chunks reach more than 20 units
            // past the runner.
            UnityHost.Run(14f);
            float z = Runner.transform.position.z;
            Assert.DoesNotContain(first, chunks);
            Assert.True(chunks.Last().EndGlobalPosition.z > z + 20f);
            foreach (var chunk in chunks)
            {
                // In the list at this point, each chunk but a turn carries 15 coins. Only obstacle
                // chunks have 2 obstacles and 2 track blockers, and only zombie chunks have one
                // enemy.
                Assert.Equal(chunk.name == "Turn(Clone)" ? 0 : 15, chunk.ParentedCoins.Count);
                Assert.Equal(chunk.name == "Barriers(Clone)" ? 2 : 0, chunk.ParentedObstacles.Count);
                Assert.Equal(chunk.name == "Barriers(Clone)" ? 2 : 0, chunk.ParentedTrackBlockers.Count);
                Assert.Equal(chunk.name == "Zombies(Clone)" ? 1 : 0, chunk.ParentedEnemies.Count);
            }

            // The score trails the runner's z by 1 to 2.
            Assert.InRange(RunStats.Score, (int)z - 2, (int)z - 1);
            Assert.InRange(Manager.DifficultyCoefficent, 0.12f, 0.13f);
            // Difficulty is run duration / 120, so the 0.12 to 0.13 range means 14.4 to 15.6 s of
            // run. Speed is 10 + 5 · difficulty, about 10.6.
            Assert.Equal(Manager.CurrentRunDuration / 120f, Manager.DifficultyCoefficent, 4);
            Assert.Equal(10f + Manager.DifficultyCoefficent * 5f, Runner.CurrentSpeed, 4);

            // The camera has moved behind the runner and follows it; the skin's step event plays its step sound.
            Assert.True(Vector3.Distance(Runner.transform.position + new Vector3(0, 4, -6), Runner.CameraController.transform.position) < 0.5f);
            Runner.CurrentSkin.SendMessage("OnStep");
            Assert.Same(Runner.CurrentSkin.SkinSounds.StepSound, SoundSource.PlayedClips.Last());
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void SteerBySwipes()
        {
            StartRun();
            Swipe(new Vector2(-300, 0));
            // The second left swipe from track -1 has no effect.
            Swipe(new Vector2(-300, 0));
            Assert.Equal(-1, Runner.CurrentTrack);
            UnityHost.Run(0.5f);
            // Track -1 sits at x = -2.5, reached within 0.5 s.
            Assert.Equal(-2.5f, Runner.transform.position.x, 2);
            // Three right swipes from -1: two reach 1 and the third is ignored.
            for (int i = 0; i < 3; i++) Swipe(new Vector2(300, 0));
            Assert.Equal(1, Runner.CurrentTrack);

            Swipe(new Vector2(0, 300));
            UnityHost.Run(0.2f);
            // 0.2 s into the jump the runner is above 1, and by 1.7 s it has landed.
            Assert.True(Runner.IsJumping && Runner.transform.position.y > 1f);
            UnityHost.Run(1.5f);
            Assert.False(Runner.IsJumping);
            Swipe(new Vector2(0, -300));
            Assert.True(Runner.IsSliding);

            // The obstacle chunk's track blocker closes the left track; the van beside the runner refuses a move into it;
            // the blocker's partner frees the left track.
            var chunk = NextChunk("Barriers");
            Touch(chunk.ParentedTrackBlockers[0]);
            Swipe(new Vector2(-300, 0));
            Swipe(new Vector2(-300, 0));
            Assert.Equal(0, Runner.CurrentTrack);
            var van = chunk.GetComponentInChildren<VolumetricObstacle>().transform;
            RunUntil(() => Runner.transform.position.z > van.position.z);
            Swipe(new Vector2(300, 0));
            Assert.Equal(0, Runner.CurrentTrack);
            var partner = chunk.ParentedTrackBlockers[1];
            RunUntil(() => Runner.transform.position.z > partner.transform.position.z);
            Touch(partner);
            Swipe(new Vector2(-300, 0));
            Assert.Equal(-1, Runner.CurrentTrack);

            // Only the inputs the tutorial allows pass.
            Runner.CharacterPlayerController.SetAvailableInputs(CharacterPlayerController.InputDirection.Right, null);
            Swipe(new Vector2(0, 300));
            Assert.False(Runner.IsJumping);
            Swipe(new Vector2(300, 0));
            Assert.Equal(0, Runner.CurrentTrack);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void CollectCoinsAndDiamonds()
        {
            StartRun();
            var chunk = NextChunk("Coins");
            var coin = Coins(chunk)[0];
            int score = RunStats.Score;
            Touch(coin);
            // One coin adds 1 to the run's picked count, the player's gold, the score and the
            // lifetime statistic, and it leaves the chunk's list.
            Assert.Equal((1, 1, score + 1, 1), (RunStats.CoinsPicked, Player.Gold, RunStats.Score, Stats.CoinsCollected));
            Assert.DoesNotContain(coin, chunk.ParentedCoins);
            Assert.False(coin.gameObject.activeSelf);
            Touch(DiamondPrefab.Spawn(Runner.transform.position));
            Assert.Equal((1, 1, 1), (RunStats.DiamondsPicked, Player.Diamonds, Stats.DiamondsCollected));
            // The HUD texts update a frame later.
            UnityHost.Frame();
            Assert.Equal(("1", "1"), (CoinsText.text, DiamondsText.text));

            // The magnet pulls the coins within its radius (10) towards the runner; the others stay.
            Magnet.Activate(Runner);
            // Takes coins of a chunk starting within 5 units. Their positions and the runner's are
            // recorded before the one frame in which the magnet acts.
            var coins = NextChunk("Coins", 5f).ParentedCoins.ToArray();
            var before = coins.Select(c => c.transform.position).ToArray();
            var runner = Runner.transform.position;
            UnityHost.Frame();
            var moved = coins.Select((c, i) => c.transform.position != before[i]).ToArray();
            // A coin must have moved exactly when it was nearer than 9.5 units, and Contains(true)
            // makes sure at least one did.
            Assert.Equal(before.Select(p => Vector3.Distance(p, runner) < 9.5f), moved);
            Assert.Contains(true, moved);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void HitObstacles()
        {
            StartRun();
            var chunk = NextChunk("Barriers");
            var barrier = Prop(chunk, "Barrier");
            int score = RunStats.Score;
            Touch(Part(barrier));
            Assert.Equal(2, Runner.NumberOfLives);
            Assert.False(barrier.gameObject.activeSelf);
            Assert.DoesNotContain(barrier, chunk.ParentedObstacles);
            // A barrier hit costs a life, removes and deactivates the barrier, counts it as
            // destroyed and adds 5 to the score.
            Assert.Equal((1, score + 5), (Stats.ObstaclesDestroyed, RunStats.Score));

            // Invincible for 2 s, the skin's material blinking meanwhile.
            var material = Runner.CurrentSkin.SkinMaterials[0];
            // Twelve samples 0.05 s apart cover 0.6 s; the blink value must be seen both on and
            // off.
            var blink = Enumerable.Range(0, 12).Select(_ => { UnityHost.Run(0.05f); return material.GetFloat("_Blink"); }).ToList();
            Assert.True(blink.Contains(1f) && blink.Contains(0f) && Runner.IsInvincible);
            var van = chunk.GetComponentInChildren<VolumetricObstaclePart>();
            Touch(van);
            // 0.6 + 1.6 = 2.2 s passes the 2 s of invincibility, and the blink value is left at 0.
            UnityHost.Run(1.6f);
            Assert.False(Runner.IsInvincible);
            Assert.Equal(0f, material.GetFloat("_Blink"));

            // Left after the invincibility ended, the van's volume gives the environment's collisions back.
            van.SendMessage("OnTriggerExit", Runner.GetComponent<Collider>());
            // Physics' private static ignoredLayerPairs is read by reflection; the environment and
            // player pair must not be in it.
            var ignored = (System.Collections.Generic.HashSet<(int, int)>)typeof(Physics)
                .GetField("ignoredLayerPairs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain((EnvironmentLayer, PlayerLayer), ignored);

            // The pit takes both remaining lives.
            Touch(Part(Prop(chunk, "Pit")));
            Assert.Equal(0, Runner.NumberOfLives);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void MeetZombies()
        {
            StartRun();
            var chunk = NextChunk("Zombies");
            var zombie = chunk.ParentedEnemies[0];
            Assert.Equal((0f, 0f), (zombie.CurrentTrack, zombie.transform.position.x));
            Touch(Zone(zombie, "AttackZone"));
            Assert.Equal("Attack", zombie.GetComponent<Animator>().LastPlayed);

            // A jump before the hit zone makes the meeting a kill by jump, worth 10 points; the
            // runner keeps its 3 lives.
            Swipe(new Vector2(0, 300));
            int score = RunStats.Score;
            Touch(Zone(zombie, "HitZone"));
            Assert.False(zombie.gameObject.activeSelf);
            Assert.DoesNotContain(zombie, chunk.ParentedEnemies);
            Assert.Equal((1, 1, score + 10), (Stats.NormalZombiesKilled, Stats.ZombiesKilledByJump, RunStats.Score));
            Assert.Equal("Hit", Runner.CurrentSkin.SkinAnimator.LastPlayed);
            Assert.Equal(3, Runner.NumberOfLives);

            // A live one met on the run hurts; a bullet kills it.
            zombie = NextChunk("Zombies", ready: c => c != chunk).ParentedEnemies[0];
            Touch(Zone(zombie, "HitZone"));
            Assert.Equal(2, Runner.NumberOfLives);
            Assert.True(zombie.gameObject.activeSelf);
            var bulletPrefab = UnityHost.Prefab("Bullet");
            // The bullet prefab is built here: a sphere collider and a Bullet with a 2 s lifetime,
            // spawned at the runner.
            bulletPrefab.AddComponent<SphereCollider>();
            var bullet = bulletPrefab.AddComponent<Bullet>().Set("lifeTime", 2f).Spawn(Runner.transform.position);
            // The trigger message is sent by hand with the zombie part's collider, and both zombie
            // and bullet end up deactivated.
            bullet.gameObject.SendMessage("OnTriggerEnter", Part(zombie).GetComponent<Collider>());
            Assert.False(zombie.gameObject.activeSelf || bullet.gameObject.activeSelf);
            Assert.Equal((2, 2), (Stats.NormalZombiesKilled, Stats.ZombiesKilled));
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void DieAndContinue()
        {
            StartRun();
            Player.Diamonds = 12;
            Touch(Part(Prop(NextChunk("Barriers"), "Pit")));
            // 0.9 s after the pit the game still runs; at 1.1 s it is paused at time scale 0 with
            // the defeat screen up.
            UnityHost.Run(0.9f);
            Assert.False(Manager.IsPaused);
            UnityHost.Run(0.2f);
            Assert.Equal((true, 0f), (Manager.IsPaused, Time.timeScale));
            Assert.Same(DefeatScreen, DefeatScreen.Core.CurrentScreen);
            Assert.Equal("5", RestartCostText.text);

            // Continuing takes 5 of the 12 diamonds and restores 3 lives and time scale 1.
            RestartButton.onClick.Invoke();
            Assert.Equal((7, 1f, 3), (Player.Diamonds, Time.timeScale, Runner.NumberOfLives));
            Assert.False(DefeatScreen.Active);
            Assert.Same(PlayScreen, UI.CurrentScreen);
            UnityHost.Run(0.3f);
            Assert.True(Runner.IsRunning);

            Die();
            // The second continue costs 10 against the 7 diamonds left, and both restart buttons
            // are disabled.
            Assert.Equal("10", RestartCostText.text);
            Assert.False(RestartButton.interactable || AdRestartButton.interactable);
            // Left alone for 5.2 s, the defeat screen closes and the game returns to the main
            // screen at normal time scale.
            UnityHost.Run(5.2f);
            Assert.False(DefeatScreen.Active || Runner.IsRunning);
            Assert.Equal(1f, Time.timeScale);
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void EndRunWithRewards()
        {
            StartRun();
            foreach (var coin in Coins(NextChunk("Coins")).Take(3)) Touch(coin);
            Die();
            // Distance is compared with z − 1, with one unit of slack either way.
            int score = RunStats.Score, distance = (int)Runner.transform.position.z - 1;
            DefeatExitButton.onClick.Invoke();
            Assert.InRange(Stats.DistancePassed, distance - 1, distance + 1);
            // The run's score goes to the rating statistic and the player's rating, and the run
            // score is reset to 0.
            Assert.Equal((score, score, 0), (Stats.RatingCollected, Player.Rating, RunStats.Score));
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.Same(HighScoreScreen, RewardsUI.CurrentScreen);
            Assert.Equal(score.ToString(), HighScoreText.text);

            HighScoreNextButton.onClick.Invoke();
            Assert.Same(RewardScreen, RewardsUI.CurrentScreen);
            Assert.Equal(("x 3", score.ToString()), (RewardGoldText.text, RewardScoreText.text));
            UnityHost.Frame();
            // Doubling watches an ad and pays the 3 coins' gold again, 3 to 6, then hides its
            // button.
            DoubleUpButton.onClick.Invoke();
            Assert.Equal((6, "x 6", 1), (Player.Gold, RewardGoldText.text, Stats.AdsWatched));
            Assert.False(DoubleUpButton.gameObject.activeSelf);
            Assert.True(NextButton.interactable);

            NextButton.onClick.Invoke();
            Assert.False(RewardScreen.Active);
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void PauseContinueAndExit()
        {
            StartRun();
            PauseButton.onClick.Invoke();
            Assert.Same(PauseScreen, UI.CurrentScreen);
            Assert.Equal(0f, Time.timeScale);
            float z = Runner.transform.position.z;
            UnityHost.Run(1f);
            // At time scale 0, a second of host time does not move the runner.
            Assert.Equal(z, Runner.transform.position.z);

            ContinueButton.onClick.Invoke();
            Assert.Same(PlayScreen, UI.CurrentScreen);
            UnityHost.Run(0.5f);
            // After 0.5 s of running the runner has gone more than 4 units.
            Assert.True(Runner.transform.position.z > z + 4f);

            Touch(Coins(NextChunk("Coins"))[0]);
            int score = RunStats.Score;
            PauseButton.onClick.Invoke();
            ExitButton.onClick.Invoke();
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Runner.IsRunning);
            // Exit puts the runner back near z = 1, turns the score into rating, keeps the one
            // coin's gold and then shows the high score screen.
            Assert.Equal(1f, Runner.transform.position.z, 1);
            Assert.Equal((score, 1), (Player.Rating, Player.Gold));
            Assert.Same(HighScoreScreen, RewardsUI.CurrentScreen);
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}
