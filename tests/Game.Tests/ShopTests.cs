/*
 * Shop, inventory and daily-reward screens are driven through their buttons, and the player's
 * gold, diamonds, owned items and equipment are checked afterwards. ShopTest holds the helpers
 * every test here shares: finding named child buttons and labels, listing the active containers
 * under a parent, playing a run that touches daily prizes, and moving the clock to a later start.
 * NextDay adds to a per-test day offset in _day, and the daily-reward tests always call it before
 * picking that day's prizes. Daily reward amounts traced through these tests: day n pays 100·n
 * gold for days 1 to 6, day 7 pays 20 diamonds, and three prizes are needed per day.
 */
using System;
using System.Linq;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UILogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.GameScenes;

namespace Game.Tests
{
    public abstract class ShopTest : GameTest
    {
        /// <summary>
        /// Resolved through the singleton on every access, so it follows whichever instance the
        /// current process holds, including after NewProcess.
        /// </summary>
        protected static ShopDataManager ShopData => ManagerSingleton<ShopDataManager>.Instance;

        /// <summary>
        /// Total days added by NextDay in this test object; a fresh object per test starts it at
        /// zero.
        /// </summary>
        private int _day;

        /// <summary>
        /// Inactive children are searched too, and First throws InvalidOperationException when no
        /// button has that name; the default name matches the purchase button of shop containers.
        /// </summary>
        protected static Button ChildButton(Component c, string name = "Buy") =>
            c.GetComponentsInChildren<Button>(true).First(b => b.name == name);

        /// <summary>
        /// Shop item containers label with legacy Text, while booster and currency-deal containers
        /// use TextMeshPro, read by ChildTmp below.
        /// </summary>
        protected static string ChildText(Component c, string name) =>
            c.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;

        protected static string ChildTmp(Component c, string name) =>
            c.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).First(t => t.name == name).text;

        /// The containers shown under a parent, in order.
        protected static T[] Listed<T>(Transform parent) where T : Component =>
            Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i))
                .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).ToArray();

        /// A new start on a later day: the start time, then the day counters, as the start does.
        protected void NextDay(int days = 1)
        {
            // The offset is cumulative: NextDay() then NextDay(0) gives two starts at now plus one
            // day, which is how a second start on the same day is simulated.
            _day += days;
            var statistics = ManagerSingleton<StatisticsDataManager>.Instance;
            // The start time is measured from now, not from the previous stored start, so
            // NextDay(2) after a claim leaves one whole day skipped.
            statistics.StartUpdateTime = DateTime.Now.AddDays(_day).Ticks;
            statistics.UpdateDayPlayed();
            // Counters are updated after the day-played update, matching the order a real start
            // uses.
            ShopData.UpdateDailyRewardCounters();
        }

        /// The runner picks up daily prizes, as it meets them in a run.
        protected static void PickDailyPrizes(int count)
        {
            // Without the tutorial flag the start button opens the tutorial screen instead of a
            // run.
            ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed = true;
            StartButton.onClick.Invoke();
            // One simulated second lets the run begin so the runner exists before prizes are
            // spawned at it.
            UnityHost.Run(1f);
            for (int i = 0; i < count; i++)
            {
                // Spawning the prize on the runner and touching it counts it as collected in this
                // run.
                Touch(DailyPrizePrefab.Spawn(Runner.transform.position));
            }
            // Pausing then exiting returns to the main screen, where the daily-reward button is
            // reachable.
            PauseButton.onClick.Invoke();
            ExitButton.onClick.Invoke();
        }

        /// <summary>
        /// Days are 1-based while the tile array is 0-based: day 2 is DailyRewardDays[1].
        /// </summary>
        protected static Button DayButton(int day) => ChildButton(DailyRewardDays[day - 1], "Collect");

        protected static void OpenDailyRewards()
        {
            // When the rewards screen is already current, going back first makes the button click
            // open it from the screen below instead of on top of itself.
            if (UI.CurrentScreen == DailyRewardScreen) Click(DailyRewardBack);
            Click(DailyRewardButton);
        }
    }

    /// <summary>
    /// End-to-end purchases in each shop page, the inventory screens and the daily rewards.
    /// </summary>
    public class ShopTests : ShopTest
    {
        [Fact]
        public void BuyInTheShop()
        {
            StartGame();
            Player.Gold = 1000;
            Player.Diamonds = 5;
            Click(ShopButton);

            Assert.Same(ShopScreen, UI.CurrentScreen);
            Assert.True(ShopItemsPage.activeSelf);
            var weapons = Listed<ShopContainer>(ShopItemsParent);
            var names = new[] { "Axe", "Gun", "Frying pan", "Lollipop", "Pixel sword", "Scythe", "Shield", "Shovel", "Machete", "Katana", "Chainsaw" };
            Assert.Equal(names, weapons.Select(c => ChildText(c, "Name")));
            // With 1000 gold and 5 diamonds the Axe, which costs 20 diamonds, cannot be bought, so
            // its button is disabled and the click changes nothing.
            Assert.False(ChildButton(weapons[0]).interactable);
            Click(ChildButton(weapons[0]));
            Assert.Equal(5, Player.Diamonds);
            Assert.False(Axe.HasBeenBought);

            Click(ChildButton(weapons[1]));
            // The Gun costs 300 gold: 1000 − 300 = 700.
            Assert.Equal(700, Player.Gold);
            Assert.True(Gun.HasBeenBought);
            // A bought item leaves the list while the rest keep their order.
            Assert.Equal(names.Where(name => name != "Gun"), Listed<ShopContainer>(ShopItemsParent).Select(c => ChildText(c, "Name")));

            Click(ShopSkinsNav);
            var skins = Listed<ShopContainer>(ShopItemsParent);
            Assert.Equal(new[] { "Hunter" }, skins.Select(c => ChildText(c, "Name")));
            Click(ChildButton(skins[0]));
            // The Hunter skin costs 500 gold: 700 − 500 = 200.
            Assert.Equal(200, Player.Gold);
            Assert.Contains(Player.EquipmentData.OwnedSkins, e => e.Data == HunterSkin);
            // Hunter was the only skin offered, so the list is empty once it is owned.
            Assert.Empty(Listed<ShopContainer>(ShopItemsParent));

            Click(ShopBoostersNav);
            Assert.True(ShopBoostersPage.activeSelf);
            Assert.False(ShopItemsPage.activeSelf);
            // The navigation button of the page being shown is made non-interactable.
            Assert.False(ShopBoostersNav.interactable);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void BoostersShop()
        {
            StartGame();
            Player.Gold = 250;
            Click(ShopButton);
            Click(ShopBoostersNav);

            var boosters = Listed<UIShopBoostersContainer>(ShopBoostersParent);
            Assert.Equal(new[] { "Magnet", "Double coins", "Gun" }, boosters.Select(c => ChildTmp(c, "Name")));
            Click(ChildButton(boosters[0]));

            // The Magnet costs 100 gold: 250 − 100 = 150, and one booster is added to the player's
            // stock.
            Assert.Equal(1, Player.BoosterData.BoosterCount(Magnet));
            Assert.Equal(150, Player.Gold);
        }

        [Fact]
        public void DiamondsForGold()
        {
            StartGame();
            Player.Diamonds = 30;
            Click(ShopButton);
            Click(ShopCurrencyNav);

            Assert.True(ShopCurrencyPage.activeSelf);
            // Both labels live on the deal button's parent, not on the button itself.
            Assert.Equal("10", ChildTmp(DealButtons[0].transform.parent, "Price"));
            Assert.Equal("1000", ChildTmp(DealButtons[0].transform.parent, "Reward"));
            Click(DealButtons[0]);

            // The first deal spends 10 diamonds for 1000 gold: 30 − 10 = 20.
            Assert.Equal(20, Player.Diamonds);
            Assert.Equal(1000, Player.Gold);
        }

        [Theory]
        [InlineData(true, 1, "Hunter")]
        [InlineData(false, 1, "Axe")]
        public void InventoryBuysAndEquips(bool skins, int index, string item)
        {
            StartGame();
            Player.Gold = 600;
            Player.Diamonds = 25;
            var inventory = skins ? SkinsInventory : WeaponsInventory;
            Click(skins ? SkinsButton : WeaponsButton);
            (skins ? HunterSkin : Axe).PreviewObject.transform.GetChild(0).rotation = Quaternion.Euler(0, 30, 0);

            // Index 1 is the first item after the default one in both inventories; selecting it
            // moves the header and the scroll page to it.
            Click(ChildButton(Listed<UILogic.Inventory.UIInventoryContainer>(inventory.Items)[index], "Select"));
            Assert.Equal(item, inventory.Header.text);
            Assert.Equal(index, inventory.Scroll.CurrentPage);
            // Exactly one preview is instantiated, named after the item, and it keeps the 30° turn
            // given to the template's first child before selecting.
            var previews = Previews.GetComponentsInChildren<EquipmentPreview>();
            Assert.Equal(item + "Preview(Clone)", Assert.Single(previews).name);
            Assert.Equal(30f, previews[0].transform.GetChild(0).rotation.eulerAngles.y, 0.01f);
            // The item is not owned yet, so the Buy state is shown first.
            Assert.True(inventory.Buy.activeSelf);

            // The same action button buys on the first click, then switches to Equip, and the
            // second click equips.
            Click(inventory.Action);
            Assert.True(inventory.Equip.activeSelf);
            Click(inventory.Action);
            // A short run lets the runner take on the newly equipped item.
            UnityHost.Run(0.2f);

            var equipped = skins ? Runner.CurrentSkin.SkinData : Runner.CurrentMeleeWeapon.EquipmentData;
            Assert.Equal(item, equipped.name);
            // The skin is paid in gold (600 − 500 = 100) and the Axe in diamonds (25 − 20 = 5);
            // the other currency stays untouched.
            Assert.Equal(skins ? 100 : 600, Player.Gold);
            Assert.Equal(skins ? 25 : 5, Player.Diamonds);
            Assert.Empty(Debug.LoggedErrors);

            // Unloading the scene destroys the preview manager; its swipe subscription goes with it.
            UnityEngine.Object.Destroy(Previews.gameObject);
            // Unity destroys objects at the end of the frame, so one frame must pass before the
            // listener list is read.
            UnityHost.Frame();
            // The static event field is private, so its current delegate is read through
            // reflection.
            var swipe = (Delegate)typeof(Synovik.Core.Camera.TouchDetector)
                .GetField("SwipeDetected", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            // A destroyed Unity object compares equal to null through its overloaded ==, so this
            // finds listeners whose PreviewManager target has been destroyed.
            Assert.DoesNotContain(swipe.GetInvocationList(), d => d.Target is PreviewManager manager && manager == null);
        }

        [Fact]
        public void DailyRewards()
        {
            StartGame();
            // Three prizes are needed before the day's reward can be claimed.
            PickDailyPrizes(3);
            OpenDailyRewards();

            Click(DayButton(1));
            // A second claim on the same day pays nothing, leaving the 100 from day 1.
            Click(DayButton(1));
            Assert.Equal(100, Player.Gold);

            NextDay();
            PickDailyPrizes(3);
            OpenDailyRewards();
            Click(DayButton(2));

            // Day 2 pays 200 on top of day 1's 100: 100 + 200 = 300.
            Assert.Equal(300, Player.Gold);
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}

namespace Game.Tests
{
    /// <summary>
    /// Refusals and edge cases of the shop pages, the inventory and the daily-reward day sequence.
    /// </summary>
    public class ShopRuleTests : ShopTest
    {
        /// <summary>
        /// Hunter needs 500 gold, so 499 gold is refused even with 1000 diamonds; the Axe needs 20
        /// diamonds and is bought with exactly that and no gold.
        /// </summary>
        [Theory]
        [InlineData("Hunter", 499, 1000, false)]
        [InlineData("Axe", 0, 20, true)]
        public void ShopItemCanBeBoughtOnlyWithEnoughOfItsCurrency(string item, int gold, int diamonds, bool canBuy)
        {
            StartGame();
            Player.Gold = gold;
            Player.Diamonds = diamonds;
            Click(ShopButton);
            Click(item == "Hunter" ? ShopSkinsNav : ShopWeaponsNav);

            var container = Listed<ShopContainer>(ShopItemsParent).First(c => ChildText(c, "Name") == item);
            Assert.Equal(canBuy, ChildButton(container).interactable);
            Click(ChildButton(container));

            Assert.Equal(canBuy, Player.EquipmentData.OwnedEquipment.Any(e => e.Data.name == item));
            // A purchase spends all money held (0 gold and 20 − 20 diamonds), while a refusal
            // leaves the total untouched.
            Assert.Equal(canBuy ? 0 : gold + diamonds, Player.Gold + Player.Diamonds);
        }

        [Fact]
        public void ShopBoosterIsRefusedOnceTheGoldRunsShort()
        {
            StartGame();
            Player.Gold = 250;
            Click(ShopButton);
            Click(ShopBoostersNav);
            var boosters = Listed<UIShopBoostersContainer>(ShopBoostersParent);
            // The second booster costs 150 gold: 250 − 150 = 100.
            Click(ChildButton(boosters[1]));

            Assert.Equal(100, Player.Gold);
            // The third booster, counted under Ammo, is not affordable with the remaining 100
            // gold.
            Assert.False(ChildButton(boosters[2]).interactable);
            Click(ChildButton(boosters[2]));
            Assert.Equal(0, Player.BoosterData.BoosterCount(Ammo));
            Assert.Equal(100, Player.Gold);
        }

        [Fact]
        public void ShopDealIsRefusedWithTooFewDiamonds()
        {
            StartGame();
            Player.Diamonds = 10;
            Click(ShopButton);
            Click(ShopCurrencyNav);

            // Ten diamonds do not cover the second deal, so its button is disabled and no gold is
            // granted.
            Assert.False(DealButtons[1].interactable);
            Click(DealButtons[1]);
            Assert.Equal(0, Player.Gold);
        }

        [Fact]
        public void ShopInventoryRefusesBuyWhenShortAndHidesThePreviewOnLeaving()
        {
            StartGame();
            Player.Gold = 499;
            Click(SkinsButton);
            // The default skin is owned, so the inventory opens on it in the Equip state.
            Assert.Equal("Runner", SkinsInventory.Header.text);
            Assert.True(SkinsInventory.Equip.activeSelf);

            Click(ChildButton(Listed<UILogic.Inventory.UIInventoryContainer>(SkinsInventory.Items)[1], "Select"));
            // A price of 500 against 499 gold disables the action button.
            Assert.Equal("500", SkinsInventory.Price.text);
            Assert.False(SkinsInventory.Action.interactable);
            Click(SkinsInventory.Action);
            Assert.False(HunterSkin.HasBeenBought);

            Click(SkinsBack);
            Assert.Same(MainScreen, UI.CurrentScreen);
            // Going back to the main screen removes the inventory preview.
            Assert.Empty(Previews.GetComponentsInChildren<EquipmentPreview>());
        }

        [Fact]
        public void ShopDailyRewardWaitsForTodaysPrizes()
        {
            StartGame();
            PickDailyPrizes(2);
            OpenDailyRewards();
            UnityHost.Run(0.2f);

            // Each collected prize lights one of the three prize parts, so two shows two of three.
            Assert.Equal(new[] { true, true, false }, DailyPrizeParts.Select(p => p.activeSelf));
            Click(DayButton(1));
            // With only two prizes day 1 pays nothing.
            Assert.Equal(0, Player.Gold);

            PickDailyPrizes(1);
            OpenDailyRewards();
            // Prizes from separate runs on the same day add up: 2 + 1 = 3 makes day 1 claimable.
            Click(DayButton(1));
            Assert.Equal(100, Player.Gold);
        }

        /// Day 1 claimed, then a new start after that many days: the day whose reward can be claimed then.
        [Theory]
        [InlineData(2, 1)]
        public void ShopDailyRewardDayFollowsConsecutiveStarts(int daysLater, int claimableDay)
        {
            StartGame();
            PickDailyPrizes(3);
            OpenDailyRewards();
            Click(DayButton(1));

            NextDay(daysLater);
            PickDailyPrizes(3);
            OpenDailyRewards();
            // Every other tile is clicked first to show none of them pays, so gold stays at day
            // 1's 100.
            foreach (var day in Enumerable.Range(1, 7).Where(d => d != claimableDay)) Click(DayButton(day));
            Assert.Equal(100, Player.Gold);
            Click(DayButton(claimableDay));
            // With daysLater = 2 one day is skipped and only day 1 pays again: 100 + 100·1 = 200.
            Assert.Equal(100 + 100 * claimableDay, Player.Gold);
        }

        [Fact]
        public void ShopDailyRewardDayDoesNotAdvanceOnASecondStartTheSameDay()
        {
            StartGame();
            PickDailyPrizes(3);
            OpenDailyRewards();
            Click(DayButton(1));

            NextDay();
            // A zero-day advance is a second start at the same time, which must not move the
            // reward on to day 3.
            NextDay(0);
            PickDailyPrizes(3);
            OpenDailyRewards();
            Click(DayButton(2));
            // Day 2 still pays: 100 + 200 = 300.
            Assert.Equal(300, Player.Gold);
        }

        /// A day played without claiming, then the next day: today's tile shows Today and pays once.
        [Fact]
        public void ShopDailyRewardAfterAnUnclaimedDayPaysTodayOnce()
        {
            StartGame();
            NextDay();
            PickDailyPrizes(3);
            OpenDailyRewards();
            // Index 1 is the day 2 tile, because the first start already counted as day 1.
            Assert.Equal("Today", ChildTmp(DailyRewardDays[1], "Day"));
            Click(DayButton(2));
            Click(DayButton(2));
            // Day 2 pays 200 once; the second click adds nothing.
            Assert.Equal(200, Player.Gold);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ShopDailyRewardStartsOverAfterDay7(bool day7Claimed)
        {
            StartGame();
            for (int day = 1; day <= 7; day++)
            {
                // Every pass after the first is a start on the following day.
                if (day > 1) NextDay();
                // Day 7 is still started but its prizes and claim are skipped.
                if (day == 7 && !day7Claimed) continue;
                PickDailyPrizes(3);
                OpenDailyRewards();
                Click(DayButton(day));
            }
            // Days 1 to 6 pay 100 + 200 + … + 600 = 2100 gold, and day 7 adds 20 diamonds.
            Assert.Equal(day7Claimed ? 2100 + 20 : 2100, Player.Gold + Player.Diamonds);

            NextDay();
            PickDailyPrizes(3);
            OpenDailyRewards();
            // Whether or not day 7 was claimed, the next day goes back to day 1 and pays 100: 2100
            // + 100 = 2200.
            Click(DayButton(1));
            Assert.Equal(2200, Player.Gold);
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}
