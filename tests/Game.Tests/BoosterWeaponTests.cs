using System;
using System.Linq;
using Example;
using Synovik.Core;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Props;
using Synovik.Core.Props.Enemies;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using Synovik.UI.UILogic;
using UIC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// What the run's boosters, weapons, tutorial, turns and daily prizes tests share.
    public abstract class BoosterWeaponTest : GameTest
    {
        /// Runs until the runner has come within a metre of the object ahead of it.
        protected static void RunTo(Component target) =>
            RunUntil(() => Vector3.Dot(target.transform.position - GameScenes.Runner.transform.position,
                GameScenes.Runner.transform.forward) < 1f);

        /// The first active object of that kind on the generated chunks, once the world has spawned one.
        protected static T Spawned<T>(Func<Synovik.Core.World.Chunk, System.Collections.Generic.IEnumerable<T>> props) where T : Component
        {
            // The lambda stores found as it tests it, so the object the condition accepted is the
            // one returned; null and inactive props are skipped, and if none shows up within 120 s
            // of game time, RunUntil's assertion fails the test.
            T found = null;
            RunUntil(() => (found = GameManager.WorldGenerator.GeneratedChunks.SelectMany(props)
                .FirstOrDefault(prop => prop != null && prop.gameObject.activeInHierarchy)) != null, 120f);
            return found;
        }

        /// The player owns and equips the weapon, as the inventory does.
        protected static void EquipWeapon(EquipmentInfo info)
        {
            Player.EquipmentData.AddEquipment(info);
            info.Equipment.Equip();
        }

        /// A zombie on the runner's track, placed on its chunk as the world generator places one.
        protected static UnifiedEnemy ZombieAhead(float distance)
        {
            var runner = GameScenes.Runner;
            // Placed at distance metres straight along the runner's forward direction and with its
            // rotation, so the 1 m, 10 m and 40 m used by the tests are measured ahead.
            var zombie = (UnifiedEnemy)GameScenes.ZombiePrefab.Spawn(runner.transform.position + runner.transform.forward * distance,
                runner.transform.rotation);
            // Put on the runner's current track and linked to the runner's current chunk in both
            // directions, with the chunk's list holding it.
            zombie.Initialize(runner.CurrentTrack);
            zombie.ParentChunk = runner.CurrentChunk;
            runner.CurrentChunk.ParentedEnemies.Add(zombie);
            return zombie;
        }

        /// The runner meets the zombie: its hit zone reports the contact.
        protected static void Meet(UnifiedEnemy zombie) => Touch(zombie.GetComponentsInChildren<DetectionZone>().First(zone => zone.name == "HitZone"));

        /// The runner jumps into that many zombies, killing them.
        protected static void KillZombies(int count)
        {
            // The upward swipe is the jump; each zombie is spawned 1 m ahead and met at once, and
            // the 1.5 s of frames run before the caller reads the weapon's fill.
            Swipe(new Vector2(0, 300));
            for (int i = 0; i < count; i++) Meet(ZombieAhead(1f));
            UnityHost.Run(1.5f);
        }

        /// After the player's own set-up: the tutorial passed, the Start button pressed, a second run.
        protected static void PressStart()
        {
            // Setting TutorialPassed before pressing Start matters: Tutorial leaves it unset, and
            // the same press opens the tutorial screen instead of the run.
            Player.TutorialPassed = true;
            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1f);
        }

        /// Magnet, coins rate, rating rate, lives, invincible, gun: what the boosters change.
        protected static string Effects()
        {
            // Six values in one string, so whichever booster a pick-up grants, a change to any one
            // of them makes the strings before and after differ.
            var runner = GameScenes.Runner;
            return $"{runner.CoinMagnet.IsMagnet} {GameManager.GameStatistics.CoinIncomeRate} {GameManager.GameStatistics.RatingIncomeRate} " +
                   $"{runner.NumberOfLives} {runner.IsInvincible} {runner.CurrentRangeWeapon != null}";
        }

        /// <summary>
        /// Containers are indexed by the booster's position in the shop's AvailableBoosters, so
        /// this holds only while the panel and that list keep the same order.
        /// </summary>
        protected static UIBoosterCotainer BoosterContainer(Booster booster) =>
            GameScenes.BoosterPanel.GetComponentsInChildren<UIBoosterCotainer>()[GameScenes.Shop.AvailableBoosters.IndexOf(booster)];
    }

    public class BoosterWeaponTests : BoosterWeaponTest
    {
        /// <summary>
        /// One DoubleCoins is owned and no Magnet, so only its button works; using it spends the
        /// booster and doubles coin income, so a single coin counts 2 picked and 2 gold, and 5 s
        /// later the timer reads about 0.5.
        /// </summary>
        [Fact]
        public void Boosters()
        {
            StartGame();
            Player.BoosterData.AddBooster(GameScenes.DoubleCoins);
            PressStart();

            var use = BoosterContainer(GameScenes.DoubleCoins).GetComponentInChildren<UICButton>();
            Assert.False(BoosterContainer(GameScenes.Magnet).GetComponentInChildren<UICButton>().interactable);
            Click(use);
            Assert.Equal(0, Player.BoosterData.BoosterCount(GameScenes.DoubleCoins));
            Assert.Equal(1, Stats.BoostersActivated);
            Assert.False(use.interactable);
            Assert.Equal(2, GameManager.GameStatistics.CoinIncomeRate);
            Touch(GameScenes.CoinPrefab.Spawn(GameScenes.Runner.transform.position));
            Assert.Equal((2, 2), (GameManager.GameStatistics.CoinsPicked, Player.Gold));
            Assert.True(GameScenes.CoinsBonusMark.activeSelf);
            var timer = GameScenes.BonusTimer;
            Assert.Same(GameScenes.DoubleCoins.Avatar, GameScenes.BonusIcon.sprite);
            UnityHost.Run(5f);
            Assert.InRange(timer.value, 0.45f, 0.55f);

            var pickUp = Spawned(chunk => chunk.ParentedPickUpBoosters);
            RunTo(pickUp);
            var before = Effects();
            Touch(pickUp);
            Assert.NotEqual(before, Effects());
            Assert.Equal(1, Stats.BoostersFound);
            Assert.False(pickUp.gameObject.activeSelf);
            Assert.DoesNotContain(GameManager.WorldGenerator.GeneratedChunks, chunk => chunk.ParentedPickUpBoosters.Contains(pickUp));

            // With the earlier 5 s, 16 s have passed since activation, so the double coins have
            // run out, and the panel's last animation is Hide.
            UnityHost.Run(11f);
            Assert.Equal(1, GameManager.GameStatistics.CoinIncomeRate);
            Assert.False(GameScenes.CoinsBonusMark.activeSelf);
            Assert.Equal("Hide", GameScenes.BonusPanel.GetComponent<Animator>().LastPlayed);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void MeleeWeapons()
        {
            StartGame();
            EquipWeapon(GameScenes.Axe);
            PressStart();
            var fill = GameScenes.SkillFill;
            Assert.True(GameScenes.WeaponSkill.gameObject.activeSelf);
            Assert.Same(GameScenes.Axe.Icon, GameScenes.SkillIcon.sprite);
            Assert.Equal(1f, fill.fillAmount);

            // The fill shows the kills still needed out of three: 1 at the start, (3 − 2) / 3 =
            // 1/3 after two kills, 0 after the third. Only then does a tap use the skill, doubling
            // RatingIncomeRate to 2 and refilling to 1; an earlier tap leaves the rate at 1, and 5
            // s after use it is 1 again.
            KillZombies(2);
            Assert.Equal(1f / 3, fill.fillAmount, 3);
            Tap();
            Assert.Equal(1, GameManager.GameStatistics.RatingIncomeRate);

            KillZombies(1);
            Assert.Equal(0f, fill.fillAmount);
            Tap();
            Assert.Equal(2, GameManager.GameStatistics.RatingIncomeRate);
            Assert.Equal(1f, fill.fillAmount);
            UnityHost.Run(5f);
            Assert.Equal(1, GameManager.GameStatistics.RatingIncomeRate);

            // The scene reloads with the axe charged: a tap in the new run finds no axe of the old scene.
            KillZombies(3);
            // The frame after Destroy lets it take place before LoadMenu, and the second of frames
            // after LoadMenu lets the menu be built before Start is pressed.
            UnityEngine.Object.Destroy(GameScenes.GameManager.transform.parent.gameObject);
            UnityHost.Frame();
            Synovik.SceneController.LoadMenu();
            UnityHost.Run(1f);
            PressStart();
            Tap();
            Assert.Equal(1, GameManager.GameStatistics.RatingIncomeRate);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void RangeWeapon()
        {
            StartGame();
            Player.BoosterData.AddBooster(GameScenes.Ammo);
            PressStart();

            // Using the Ammo booster hands the runner the Gun with 10 rounds, the hint and the x10
            // counter; 3 s of running pass before a zombie is placed.
            Click(BoosterContainer(GameScenes.Ammo).GetComponentInChildren<UICButton>());
            var gun = GameScenes.Runner.CurrentRangeWeapon;
            Assert.Equal(GameScenes.Gun, gun.EquipmentData);
            Assert.Equal(10, gun.AvailableAmmo);
            Assert.Equal("Show", GameScenes.TapToShootHint.GetComponent<Animator>().LastPlayed);
            Assert.True(GameScenes.BulletsContainer.activeSelf);
            Assert.Equal("x10", GameScenes.BulletsText.text);
            UnityHost.Run(3f);

            // Ten metres ahead is close enough for one tap to kill the zombie, counted as a normal
            // zombie.
            var zombie = ZombieAhead(10f);
            Tap();
            Assert.False(zombie.gameObject.activeSelf);
            Assert.Equal(1, Stats.NormalZombiesKilled);

            // The scene reloads with the gun in hand: the new run has no gun, and a tap shoots nothing.
            UnityEngine.Object.Destroy(GameScenes.GameManager.transform.parent.gameObject);
            UnityHost.Frame();
            Synovik.SceneController.LoadMenu();
            UnityHost.Run(1f);
            PressStart();
            ZombieAhead(40f);
            Tap();
            Assert.Equal(1, Stats.NormalZombiesKilled);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void Tutorial()
        {
            // TutorialPassed is never set, so Start opens the tutorial screen; its six elements
            // come from the first generated chunk, indexed in the order the test meets them.
            StartGame();
            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1f);
            Assert.Same(GameScenes.TutorialScreen, GameScenes.UI.CurrentScreen);
            var elements = GameManager.WorldGenerator.GeneratedChunks[0].GetComponentsInChildren<TutorialElement>();
            var hand = GameScenes.TutorialHand;

            // At element 0, a left swipe leaves the runner on track 0. At element 1, time slows to
            // 0.01 and the hand shows; a right swipe is ignored, and only the left swipe moves to
            // track -1, restores time scale 1 and hides the hand and the element.
            Touch(elements[0]);
            Swipe(new Vector2(-300, 0));
            Assert.Equal(0, GameScenes.Runner.CurrentTrack);

            RunTo(elements[1]);
            Touch(elements[1]);
            Assert.Equal(0.01f, Time.timeScale);
            Assert.True(hand.activeSelf);
            Assert.Equal("TutorialLeft", GameScenes.TutorialScreen.GetComponent<Animator>().LastPlayed);
            Swipe(new Vector2(300, 0));
            Assert.Equal(0, GameScenes.Runner.CurrentTrack);
            Swipe(new Vector2(-300, 0));
            Assert.Equal(-1, GameScenes.Runner.CurrentTrack);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(hand.activeSelf);
            Assert.False(elements[1].gameObject.activeSelf);

            // Elements 2 to 4 ask for right, up and down in turn, and time runs at scale 1 again
            // after each.
            foreach (var (element, swipe) in new[] { (elements[2], new Vector2(300, 0)), (elements[3], new Vector2(0, 300)),
                         (elements[4], new Vector2(0, -300)) })
            {
                RunTo(element);
                Touch(element);
                Swipe(swipe);
                Assert.Equal(1f, Time.timeScale);
            }

            RunTo(elements[5]);
            Touch(elements[5]);
            Assert.True(Player.TutorialPassed);
            Assert.Same(GameScenes.PlayScreen, GameScenes.UI.CurrentScreen);
            Assert.True(GameScenes.Runner.IsRunning);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void Turns()
        {
            StartRun();
            var rotator = Spawned(chunk => chunk.GetComponentsInChildren<ChunkRotator>());
            var turn = rotator.ParentChunk;
            Swipe(new Vector2(300, 0));
            RunTo(rotator);
            // The dot product with the rotator's right axis is the runner's sideways offset from
            // it; keeping it under half the collider's width shows that the contact simulated next
            // is one the trigger could have had.
            var across = Vector3.Dot(GameScenes.Runner.transform.position - rotator.transform.position, rotator.transform.right);
            Assert.True(Mathf.Abs(across) < rotator.GetComponent<BoxCollider>().size.x / 2);
            Touch(rotator);
            // After 0.2 s, a right swipe leaves the runner on track -1 with the turn controlling
            // its movement. A second later, control is back, the yaw is 270°, and the runner is on
            // a new chunk with forward x of -1, where a right swipe moves it from -1 to 0.
            UnityHost.Run(0.2f);
            Swipe(new Vector2(300, 0));
            Assert.Equal(-1, GameScenes.Runner.CurrentTrack);
            Assert.True(GameScenes.Runner.MovementOverriden);

            UnityHost.Run(1f);
            Assert.False(GameScenes.Runner.MovementOverriden);
            Assert.Equal(270f, GameScenes.Runner.transform.eulerAngles.y, 1);
            Assert.NotSame(turn, GameScenes.Runner.CurrentChunk);
            Assert.Equal(-1f, GameScenes.Runner.CurrentChunk.ForwardDirectionNormalized.x, 3);
            Swipe(new Vector2(300, 0));
            Assert.Equal(0, GameScenes.Runner.CurrentTrack);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void DailyPrizes()
        {
            StartRun();
            // The prize is taken from a generated chunk; after the contact it is inactive and gone
            // from every chunk's list, the shop's counter is 1, and the box shows 1 of 3 before
            // hiding within 3 s.
            var prize = Spawned(chunk => chunk.ParentedDailyPrizes);
            RunTo(prize);
            Touch(prize);
            Assert.False(prize.gameObject.activeSelf);
            Assert.DoesNotContain(GameManager.WorldGenerator.GeneratedChunks, chunk => chunk.ParentedDailyPrizes.Contains(prize));
            Assert.Equal(1, ManagerSingleton<ShopDataManager>.Instance.CurrentDailyPrizeCounter);
            Assert.True(GameScenes.DailyPrizeBox.activeSelf);
            Assert.Equal("1/3", GameScenes.DailyPrizeAmount.text);
            Assert.Equal(1f / 3, GameScenes.DailyPrizeProgress.normalizedValue, 3);
            UnityHost.Run(3f);
            Assert.False(GameScenes.DailyPrizeBox.activeSelf);
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}
