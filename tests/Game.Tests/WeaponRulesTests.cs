/*
 * Runs whole game sessions through helpers from the BoosterWeaponTest base to check the melee
 * weapons' abilities, the pickups' boosters, the gun, the tutorial, turns on the track and daily
 * prizes. Each test starts a game or a run and equips or picks up what it checks. It then spawns
 * zombies, coins or chunk props, touches or taps them, and advances UnityHost's clock before
 * asserting on the runner, the UI and the managers. Theory rows name their weapon or pickup with
 * nameof and read it from GameScenes by reflection, so the build fails if a named member is
 * missing.
 */
using System.Linq;
using Example;
using Synovik.Core;
using Synovik.Core.Props;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The melee weapons' abilities, one case per ability their classes give.
    public class WeaponRulesTests : BoosterWeaponTest
    {
        /// <summary>
        /// The weapon is passed as a delegate, so GameScenes is read only after StartGame has run,
        /// and the weapon is equipped before PressStart begins the run.
        /// </summary>
        private static void RunWith(System.Func<EquipmentInfo> weapon)
        {
            StartGame();
            EquipWeapon(weapon());
            PressStart();
        }

        /// <summary>
        /// Three kills come before the tap. Meeting a zombie one unit ahead then costs no life, and
        /// the invincibility is checked again after 3.5 seconds, when it must have ended.
        /// </summary>
        [Fact]
        public void FryingPan_TapMakesTheRunnerInvincible()
        {
            RunWith(() => GameScenes.FryingPanInfo);
            KillZombies(3);
            Tap();
            Meet(ZombieAhead(1f));
            Assert.True(GameScenes.Runner.IsInvincible);
            Assert.Equal(3, GameScenes.Runner.NumberOfLives);
            UnityHost.Run(3.5f);
            Assert.False(GameScenes.Runner.IsInvincible);
        }

        [Fact]
        public void Lollipop_TapFreezesTheZombies()
        {
            RunWith(() => GameScenes.LollipopInfo);
            // The zombie is placed 20 units ahead before the kills and the tap, so it already
            // exists when the tap's effect applies; meeting it afterwards leaves it inactive and
            // the runner still at three lives.
            var zombie = ZombieAhead(20f);
            KillZombies(3);
            Tap();
            Meet(zombie);
            Assert.False(zombie.gameObject.activeSelf);
            Assert.Equal(3, GameScenes.Runner.NumberOfLives);
        }

        /// <summary>
        /// The pixel sword row makes five kills and expects both zombies gone. The scythe row makes
        /// three kills, and its zombie 25 units ahead must stay active.
        /// </summary>
        [Theory]
        [InlineData(nameof(GameScenes.PixelSwordInfo), 5, true)]
        [InlineData(nameof(GameScenes.ScytheInfo), 3, false)]
        public void PixelSwordKillsAllZombies_ScytheThoseNearby(string weapon, int kills, bool farKilled)
        {
            RunWith(() => (EquipmentInfo)typeof(GameScenes).GetField(weapon).GetValue(null));
            KillZombies(kills);
            var near = ZombieAhead(5f);
            var far = ZombieAhead(25f);
            Tap();
            Assert.False(near.gameObject.activeSelf);
            // With farKilled true, the far zombie must be inactive; with false, it must still be
            // active.
            Assert.Equal(!farKilled, far.gameObject.activeSelf);
        }

        [Fact]
        public void Shield_KillsMakeTheRunnerInvincible()
        {
            RunWith(() => GameScenes.ShieldInfo);
            KillZombies(1);
            // A single kill is not enough; only the second kill turns invincibility on.
            Assert.False(GameScenes.Runner.IsInvincible);
            KillZombies(1);
            Assert.True(GameScenes.Runner.IsInvincible);
        }

        [Fact]
        public void Shovel_EveryFifthCoinGivesOneMore()
        {
            RunWith(() => GameScenes.ShovelInfo);
            // Each coin is spawned at the runner and touched, and a frame is run before the next
            // one. Five coins end with a count of six.
            for (int i = 0; i < 5; i++)
            {
                Touch(GameScenes.CoinPrefab.Spawn(GameScenes.Runner.transform.position));
                UnityHost.Frame();
            }
            Assert.Equal(6, GameManager.GameStatistics.CoinsPicked);
        }

        [Fact]
        public void Machete_AddsALife()
        {
            RunWith(() => GameScenes.MacheteInfo);
            // Other tests see three lives at the start of a run, so four here means the machete
            // added one.
            Assert.Equal(4, GameScenes.Runner.NumberOfLives);
        }

        [Fact]
        public void Katana_TapOnlyEmptiesTheCounter()
        {
            RunWith(() => GameScenes.KatanaInfo);
            KillZombies(2);
            // After two kills the fill is still 0. The tap sets it to 1 and leaves the effects
            // string at the baseline the pickup rows use.
            Assert.Equal(0f, GameScenes.SkillFill.fillAmount);
            Tap();
            Assert.Equal(1f, GameScenes.SkillFill.fillAmount);
            Assert.Equal("False 1 1 3 False False", Effects());
        }

        [Fact]
        public void BaseballBat_HasNoCounter()
        {
            // No weapon is equipped here. Three kills leave the melee counter at 0 and the skill
            // button hidden.
            StartRun();
            KillZombies(3);
            Assert.Equal(0, GameScenes.Runner.CurrentMeleeWeapon.CurrentZombieCounter);
            Assert.False(GameScenes.WeaponSkill.gameObject.activeSelf);
        }
    }

    /// The rules the boosters, the gun, the tutorial, the turns and the daily prizes rest on.
    public class BoosterWeaponRulesTests : BoosterWeaponTest
    {
        /// <summary>
        /// Each row differs from the baseline "False 1 1 3 False False" in one field only. The life
        /// and weapon rows keep their changed field after 10.5 seconds, while the others return to
        /// the baseline.
        /// </summary>
        [Theory]
        [InlineData(nameof(GameScenes.MagnetPickUp), "True 1 1 3 False False", "False 1 1 3 False False")]
        [InlineData(nameof(GameScenes.WeaponPickUp), "False 1 1 3 False True", "False 1 1 3 False True")]
        [InlineData(nameof(GameScenes.CoinsPickUp), "False 2 1 3 False False", "False 1 1 3 False False")]
        [InlineData(nameof(GameScenes.RatingPickUp), "False 1 2 3 False False", "False 1 1 3 False False")]
        [InlineData(nameof(GameScenes.LifePickUp), "False 1 1 4 False False", "False 1 1 4 False False")]
        [InlineData(nameof(GameScenes.ShieldPickUp), "False 1 1 3 True False", "False 1 1 3 False False")]
        public void PickUpActivatesItsBoosterUntilItsDurationEnds(string pickUp, string during, string after)
        {
            StartRun();
            var prefab = (PickUpBooster)typeof(GameScenes).GetField(pickUp).GetValue(null);
            // The pickup is spawned one unit ahead of the runner and touched at once, so its
            // booster is active before the first assertion.
            Touch(prefab.Spawn(GameScenes.Runner.transform.position + Vector3.forward));
            Assert.Equal(during, Effects());
            UnityHost.Run(10.5f);
            Assert.Equal(after, Effects());
        }

        [Fact]
        public void WeaponActivatorArmsTheGun_ATapKillsOnlyWithinRange()
        {
            StartRun();
            var activator = Spawned(chunk => chunk.GetComponentsInChildren<WeaponActivator>());
            RunTo(activator);
            Touch(activator);
            Assert.Equal(10, GameScenes.Runner.CurrentRangeWeapon.AvailableAmmo);
            var far = ZombieAhead(40f);
            // The first tap comes while only the zombie 40 units ahead exists and leaves it alive.
            // The second tap kills the one at 20, which puts the gun's reach between those two
            // distances.
            Tap();
            Assert.True(far.gameObject.activeSelf);
            var near = ZombieAhead(20f);
            Tap();
            Assert.False(near.gameObject.activeSelf);
            Assert.True(far.gameObject.activeSelf);
        }

        [Fact]
        public void LeavingATutorialElementUndoneStopsTheGame()
        {
            StartGame();
            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1f);
            // Takes the second tutorial element of the first generated chunk after one second of
            // running.
            var element = GameManager.WorldGenerator.GeneratedChunks[0].GetComponentsInChildren<TutorialElement>()[1];
            RunTo(element);
            Touch(element);
            // Sending the trigger exit right after the touch makes the runner leave the element
            // without doing its move.
            element.gameObject.SendMessage("OnTriggerExit", GameScenes.Runner.GetComponent<Collider>());
            Assert.False(GameScenes.Runner.IsRunning);
            Assert.Equal(1f, Time.timeScale);
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Assert.False(ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed);

            // In the next run, a move made before the element is reached does not complete its step.
            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1f);
            // This swipe comes one second into the new run, before the element is reached, so the
            // element must stay active.
            Swipe(new Vector2(-300, 0));
            Assert.True(element.gameObject.activeSelf);
        }

        [Fact]
        public void TurnsOnTheLeftTrackKeepTheRunnerOnTheFloor_TurnedChunksKeepTheirCoinsOnTheirTrack()
        {
            StartRun();
            var runner = GameScenes.Runner.transform;
            float height = runner.position.y;
            Swipe(new Vector2(-300, 0));
            for (int turn = 0; turn < 3; turn++)
            {
                // Picks a rotator more than one unit ahead along the runner's facing and less than
                // 7.5 units to either side, so each pass finds the next turn and not one already
                // passed.
                var rotator = Spawned(chunk => chunk.GetComponentsInChildren<ChunkRotator>().Where(r =>
                    Vector3.Dot(r.transform.position - runner.position, runner.forward) > 1f &&
                    Mathf.Abs(Vector3.Dot(r.transform.position - runner.position, runner.right)) < 7.5f));
                RunTo(rotator);
                Touch(rotator);
                UnityHost.Run(1.5f);
                Assert.Equal(-1, GameScenes.Runner.CurrentTrack);
                // The height is compared to three decimals after each of the three turns.
                Assert.Equal(height, runner.position.y, 3);
            }

            // Coins lie on their chunk's track (Barriers: left, Zombies: right, Coins: middle), across the turned chunk.
            var turned = GameManager.WorldGenerator.GeneratedChunks.Where(chunk => chunk.Rotation != Quaternion.identity).ToList();
            // At least one turned chunk must be a Barriers or Zombies chunk, so the check below
            // covers a track other than the middle.
            Assert.Contains(turned, chunk => chunk.name is "Barriers(Clone)" or "Zombies(Clone)");
            foreach (var chunk in turned)
            {
                // The expected offset is the coin's projection onto the chunk's right direction
                // from its start; for example, a coin at start plus 2.5 times right in a Zombies
                // chunk projects to 2.5.
                float track = chunk.name == "Barriers(Clone)" ? -2.5f : chunk.name == "Zombies(Clone)" ? 2.5f : 0f;
                Assert.All(chunk.ParentedCoins, coin => Assert.Equal(track,
                    Vector3.Dot(coin.transform.position - chunk.StartGlobalPosition, chunk.RightDirectionNormalized), 3));
            }
        }

        [Fact]
        public void NoDailyPrizeSpawnsOnceTodaysAreCollected()
        {
            StartGame();
            // Three prizes are registered before the run starts, and 15 seconds of generated
            // chunks must then hold no daily prize.
            for (int i = 0; i < 3; i++) ManagerSingleton<ShopDataManager>.Instance.RegisterDailyPrize();
            PressStart();
            UnityHost.Run(15f);
            Assert.DoesNotContain(GameManager.WorldGenerator.GeneratedChunks, chunk => chunk.ParentedDailyPrizes.Any());
        }
    }
}
