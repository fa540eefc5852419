using System;
using System.Linq;
using Example;
using Synovik.Core;
using Synovik.Core.Character;
using Synovik.Core.Character.Weapons;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.World;
using Synovik.Meta.Data;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

namespace Game.Tests
{
    /// What the run's tests share: the player's data and the props of the chunks the world spawns.
    public abstract class RunTestBase : GameTest
    {
        protected RunTestBase() => Random.InitState(5);

        protected static RunnerCharacter Runner => GameScenes.Runner;
        protected static PlayerDataManager Player => ManagerSingleton<PlayerDataManager>.Instance;
        protected static StatisticsDataManager Stats => ManagerSingleton<StatisticsDataManager>.Instance;
        protected static GameStatistics RunStats => GameManager.GameStatistics;

        /// A chunk of that prefab that the world has spawned ahead of the runner, within the distance.
        protected static Chunk Ahead(string prefab, float within = 100f, Func<Chunk, bool> ready = null) =>
            GameManager.WorldGenerator.GeneratedChunks.LastOrDefault(c => c.name == prefab + "(Clone)" && (ready == null || ready(c)) &&
                c.StartGlobalPosition.z > Runner.transform.position.z && c.StartGlobalPosition.z < Runner.transform.position.z + within);

        protected static void RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 3600 && !condition(); i++) UnityHost.Frame();
            Assert.True(condition());
        }

        /// Runs until such a chunk is ahead and the runner can be hurt.
        protected static Chunk NextChunk(string prefab, float within = 100f, Func<Chunk, bool> ready = null)
        {
            RunUntil(() => Ahead(prefab, within, ready) != null && !Runner.IsInvincible);
            return Ahead(prefab, within, ready);
        }

        protected static Currency[] Coins(Chunk chunk) => chunk.ParentedCoins.Where(c => c.name == "Coin(Clone)").ToArray();

        protected static ObstaclePart Part(Component prop) => prop.GetComponentInChildren<ObstaclePart>();
        protected static DetectionZone Zone(Enemy zombie, string name) =>
            zombie.GetComponentsInChildren<DetectionZone>().Single(z => z.name == name);

        /// Runs into the pit of the next obstacle chunk; the defeat box shows after the death delay.
        protected static void Die()
        {
            Touch(Part(NextChunk("Barriers").ParentedObstacles.Single(o => o.name == "Pit(Clone)")));
            UnityHost.Run(1.1f);
        }
    }

    public class RunTests : RunTestBase
    {
        [Fact]
        public void J3_StartARun()
        {
            StartGame();
            Player.TutorialPassed = true;
            GameScenes.StartButton.onClick.Invoke();
            Assert.Same(GameScenes.PlayScreen, GameScenes.UI.CurrentScreen);
            UnityHost.Run(0.6f);
            Assert.False(Runner.IsRunning);
            UnityHost.Run(0.2f);
            Assert.True(Runner.IsRunning);

            var first = GameManager.WorldGenerator.GeneratedChunks[0];
            UnityHost.Run(14f);
            float z = Runner.transform.position.z;
            var chunks = GameManager.WorldGenerator.GeneratedChunks;
            Assert.DoesNotContain(first, chunks);
            Assert.False(first.gameObject.activeSelf);
            Assert.True(chunks.Last().EndGlobalPosition.z > z + 20f);
            foreach (var chunk in chunks)
            {
                Assert.Equal(15, chunk.ParentedCoins.Count);
                Assert.Equal(chunk.name == "Barriers(Clone)" ? 2 : 0, chunk.ParentedObstacles.Count);
                Assert.Equal(chunk.name == "Barriers(Clone)" ? 1 : 0, chunk.ParentedTrackBlockers.Count);
                Assert.Equal(chunk.name == "Zombies(Clone)" ? 1 : 0, chunk.ParentedEnemies.Count);
            }

            Assert.InRange(RunStats.Score, (int)(z - 1f) - 1, (int)(z - 1f));
            Assert.InRange(GameManager.DifficultyCoefficent, 0.12f, 0.13f);
            Assert.Equal(GameManager.CurrentRunDuration / 120f, GameManager.DifficultyCoefficent, 4);
            Assert.Equal(10f + GameManager.DifficultyCoefficent * 5f, Runner.CurrentSpeed, 4);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J4_SteerBySwipes()
        {
            StartRun();
            Swipe(new Vector2(-300, 0));
            Swipe(new Vector2(-300, 0));
            Assert.Equal(-1, Runner.CurrentTrack);
            UnityHost.Run(0.5f);
            Assert.Equal(-2.5f, Runner.transform.position.x, 2);
            Swipe(new Vector2(300, 0));
            Swipe(new Vector2(300, 0));
            Swipe(new Vector2(300, 0));
            Assert.Equal(1, Runner.CurrentTrack);

            Swipe(new Vector2(0, 300));
            UnityHost.Run(0.2f);
            Assert.True(Runner.IsJumping);
            Assert.True(Runner.transform.position.y > 1f);
            UnityHost.Run(1.5f);
            Assert.False(Runner.IsJumping);
            Swipe(new Vector2(0, -300));
            Assert.True(Runner.IsSliding);
            UnityHost.Run(1f);
            Assert.False(Runner.IsSliding);

            // A track blocker of the obstacle chunk closes the left track.
            Touch(NextChunk("Barriers").ParentedTrackBlockers[0]);
            Swipe(new Vector2(-300, 0));
            Swipe(new Vector2(-300, 0));
            Assert.Equal(0, Runner.CurrentTrack);

            // Only the inputs the tutorial allows pass.
            Runner.CharacterPlayerController.SetAvailableInputs(CharacterPlayerController.InputDirection.Right, null);
            Swipe(new Vector2(0, 300));
            Assert.False(Runner.IsJumping);
            Swipe(new Vector2(300, 0));
            Assert.Equal(1, Runner.CurrentTrack);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J5_CollectCoinsAndDiamonds()
        {
            StartRun();
            var chunk = NextChunk("Coins");
            var coin = Coins(chunk)[0];
            int score = RunStats.Score;
            Touch(coin);
            Assert.Equal(1, RunStats.CoinsPicked);
            Assert.Equal(1, Player.Gold);
            Assert.Equal(score + 1, RunStats.Score);
            Assert.Equal(1, Stats.CoinsCollected);
            Assert.DoesNotContain(coin, chunk.ParentedCoins);
            Assert.False(coin.gameObject.activeSelf);

            Touch(GameScenes.DiamondPrefab.Spawn(Runner.transform.position));
            Assert.Equal(1, RunStats.DiamondsPicked);
            Assert.Equal(1, Player.Diamonds);
            Assert.Equal(1, Stats.DiamondsCollected);
            UnityHost.Frame();
            Assert.Equal("1", GameScenes.CoinsText.text);
            Assert.Equal("1", GameScenes.DiamondsText.text);

            // The magnet pulls the coins within its radius (10) towards the runner; the others stay.
            GameScenes.Magnet.Activate(Runner);
            var coins = NextChunk("Coins", 5f).ParentedCoins.ToArray();
            var before = coins.Select(c => c.transform.position).ToArray();
            var runner = Runner.transform.position;
            UnityHost.Frame();
            for (int i = 0; i < coins.Length; i++)
            {
                bool inRange = Vector3.Distance(before[i], runner) < 9.5f;
                Assert.True(inRange == (coins[i].transform.position != before[i]), "coin " + i);
            }
            Assert.Contains(coins, c => c.transform.position != before[System.Array.IndexOf(coins, c)]);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J6_HitObstacles()
        {
            StartRun();
            var chunk = NextChunk("Barriers");
            var barrier = chunk.ParentedObstacles.Single(o => o.name == "Barrier(Clone)");
            var pit = chunk.ParentedObstacles.Single(o => o.name == "Pit(Clone)");
            int score = RunStats.Score;
            Touch(Part(barrier));
            Assert.Equal(2, Runner.NumberOfLives);
            Assert.False(barrier.gameObject.activeSelf);
            Assert.DoesNotContain(barrier, chunk.ParentedObstacles);
            Assert.Equal(1, Stats.ObstaclesDestroyed);
            Assert.Equal(score + 5, RunStats.Score);

            // Invincible for 2 s, the skin's material blinking meanwhile.
            var material = Runner.CurrentSkin.SkinMaterials[0];
            var blink = Enumerable.Range(0, 12).Select(_ => { UnityHost.Run(0.05f); return material.GetFloat("_Blink"); }).ToList();
            Assert.Contains(1f, blink);
            Assert.Contains(0f, blink);
            Assert.True(Runner.IsInvincible);
            UnityHost.Run(1.6f);
            Assert.False(Runner.IsInvincible);
            Assert.Equal(0f, material.GetFloat("_Blink"));

            Touch(Part(pit));
            Assert.Equal(0, Runner.NumberOfLives);
            Assert.True(pit.gameObject.activeSelf);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J7_MeetZombies()
        {
            StartRun();
            var chunk = NextChunk("Zombies");
            var zombie = chunk.ParentedEnemies[0];
            Assert.Equal(0f, zombie.CurrentTrack);
            Assert.Equal(0f, zombie.transform.position.x, 3);

            Touch(Zone(zombie, "AttackZone"));
            Assert.Equal("Attack", zombie.GetComponent<Animator>().LastPlayed);
            Swipe(new Vector2(0, 300));
            int score = RunStats.Score;
            Touch(Zone(zombie, "HitZone"));
            Assert.False(zombie.gameObject.activeSelf);
            Assert.DoesNotContain(zombie, chunk.ParentedEnemies);
            Assert.Equal(1, Stats.NormalZombiesKilled);
            Assert.Equal(1, Stats.ZombiesKilledByJump);
            Assert.Equal(score + 10, RunStats.Score);
            Assert.Equal("Hit", Runner.CurrentSkin.SkinAnimator.LastPlayed);
            Assert.Equal(3, Runner.NumberOfLives);

            // A live one met on the run hurts; a bullet kills it.
            zombie = NextChunk("Zombies", ready: c => c != chunk).ParentedEnemies[0];
            Touch(Zone(zombie, "HitZone"));
            Assert.Equal(2, Runner.NumberOfLives);
            Assert.True(zombie.gameObject.activeSelf);

            var bulletPrefab = UnityHost.Prefab("Bullet");
            bulletPrefab.AddComponent<SphereCollider>();
            var bullet = bulletPrefab.AddComponent<Bullet>().Set("lifeTime", 2f).Spawn(Runner.transform.position);
            bullet.gameObject.SendMessage("OnTriggerEnter", Part(zombie).GetComponent<Collider>());
            Assert.False(zombie.gameObject.activeSelf);
            Assert.False(bullet.gameObject.activeSelf);
            Assert.Equal(2, Stats.NormalZombiesKilled);
            Assert.Equal(2, Stats.ZombiesKilled);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J8_DieAndContinue()
        {
            StartRun();
            Player.Diamonds = 12;
            Touch(Part(NextChunk("Barriers").ParentedObstacles.Single(o => o.name == "Pit(Clone)")));
            UnityHost.Run(0.9f);
            Assert.False(GameManager.IsPaused);
            UnityHost.Run(0.2f);
            Assert.True(GameManager.IsPaused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Same(GameScenes.DefeatScreen, GameScenes.DefeatScreen.Core.CurrentScreen);
            Assert.Equal("5", GameScenes.RestartCostText.text);
            Assert.True(GameScenes.RestartButton.interactable);

            GameScenes.RestartButton.onClick.Invoke();
            Assert.Equal(7, Player.Diamonds);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(3, Runner.NumberOfLives);
            Assert.False(GameScenes.DefeatScreen.Active);
            Assert.Same(GameScenes.PlayScreen, GameScenes.UI.CurrentScreen);
            UnityHost.Run(0.3f);
            Assert.True(Runner.IsRunning);

            Die();
            Assert.Equal("10", GameScenes.RestartCostText.text);
            Assert.False(GameScenes.RestartButton.interactable);
            Assert.False(GameScenes.AdRestartButton.interactable);
            UnityHost.Run(5.2f);
            Assert.False(GameScenes.DefeatScreen.Active);
            Assert.False(Runner.IsRunning);
            Assert.Equal(1f, Time.timeScale);
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J9_EndRunWithRewards()
        {
            StartRun();
            foreach (var coin in Coins(NextChunk("Coins")).Take(3)) Touch(coin);
            Assert.Equal(3, RunStats.CoinsPicked);
            Die();
            int score = RunStats.Score;
            int distance = (int)(Runner.transform.position.z - 1f);
            GameScenes.DefeatExitButton.onClick.Invoke();
            Assert.InRange(Stats.DistancePassed, distance - 1, distance + 1);
            Assert.Equal(score, Stats.RatingCollected);
            Assert.Equal(score, Player.Rating);
            Assert.Equal(0, RunStats.Score);
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Assert.Same(GameScenes.HighScoreScreen, GameScenes.RewardsUI.CurrentScreen);
            Assert.Equal(score.ToString(), GameScenes.HighScoreText.text);

            GameScenes.HighScoreNextButton.onClick.Invoke();
            Assert.Same(GameScenes.RewardScreen, GameScenes.RewardsUI.CurrentScreen);
            Assert.Equal("x 3", GameScenes.RewardGoldText.text);
            Assert.Equal(score.ToString(), GameScenes.RewardScoreText.text);
            UnityHost.Frame();
            GameScenes.DoubleUpButton.onClick.Invoke();
            Assert.Equal(6, Player.Gold);
            Assert.Equal("x 6", GameScenes.RewardGoldText.text);
            Assert.Equal(1, Stats.AdsWatched);
            Assert.False(GameScenes.DoubleUpButton.gameObject.activeSelf);
            Assert.True(GameScenes.NextButton.interactable);

            GameScenes.NextButton.onClick.Invoke();
            Assert.False(GameScenes.RewardScreen.Active);
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void J10_PauseContinueAndExit()
        {
            StartRun();
            GameScenes.PauseButton.onClick.Invoke();
            Assert.Same(GameScenes.PauseScreen, GameScenes.UI.CurrentScreen);
            Assert.Equal(0f, Time.timeScale);
            float z = Runner.transform.position.z;
            UnityHost.Run(1f);
            Assert.Equal(z, Runner.transform.position.z);

            GameScenes.ContinueButton.onClick.Invoke();
            Assert.Same(GameScenes.PlayScreen, GameScenes.UI.CurrentScreen);
            Assert.Equal(1f, Time.timeScale);
            UnityHost.Run(0.5f);
            Assert.True(Runner.transform.position.z > z + 4f);

            Touch(Coins(NextChunk("Coins"))[0]);
            int score = RunStats.Score;
            GameScenes.PauseButton.onClick.Invoke();
            GameScenes.ExitButton.onClick.Invoke();
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Runner.IsRunning);
            Assert.Equal(1f, Runner.transform.position.z, 1);
            Assert.Equal(score, Player.Rating);
            Assert.Equal(1, Player.Gold);
            Assert.Same(GameScenes.HighScoreScreen, GameScenes.RewardsUI.CurrentScreen);
            Assert.Equal(score.ToString(), GameScenes.HighScoreText.text);
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}
