using System;
using System.Linq;
using DefaultNamespace.DailyReward;
using Synovik.Core.Props;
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
        protected static PlayerDataManager Player => ManagerSingleton<PlayerDataManager>.Instance;
        protected static ShopDataManager ShopData => ManagerSingleton<ShopDataManager>.Instance;

        private int _day;

        /// A player's click: only a live, interactable button reacts.
        protected static void Click(Button button)
        {
            button.OnPointerClick(null);
            UnityHost.Frame();
        }

        protected static Button ChildButton(Component c, string name = "Buy") =>
            c.GetComponentsInChildren<Button>(true).First(b => b.name == name);

        protected static string ChildText(Component c, string name) =>
            c.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;

        /// The containers shown under a parent, in order.
        protected static T[] Listed<T>(Transform parent) where T : Component =>
            Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i))
                .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).ToArray();

        /// A new start on a later day: the start time, then the day counters, as the start does.
        protected void NextDay(int days = 1)
        {
            _day += days;
            var statistics = ManagerSingleton<StatisticsDataManager>.Instance;
            statistics.StartUpdateTime = DateTime.Now.AddDays(_day).Ticks;
            statistics.UpdateDayPlayed();
            ShopData.UpdateDailyRewardCounters();
        }

        /// The runner picks up daily prizes, as it meets them in a run.
        protected static void PickDailyPrizes(int count)
        {
            var prefab = UnityHost.Prefab("DailyPrize");
            var prize = prefab.AddComponent<DailyPrize>().Set("attachedCollider", prefab.AddComponent<BoxCollider>());
            for (int i = 0; i < count; i++)
            {
                Touch(prize.Spawn(Vector3.zero));
            }
        }

        protected static Button DayButton(int day) => ChildButton(DailyRewardDays[day - 1], "Collect");

        protected static void OpenDailyRewards()
        {
            if (UI.CurrentScreen == DailyRewardScreen) Click(DailyRewardBack);
            Click(DailyRewardButton);
        }
    }

    public class ShopJobTests : ShopTest
    {
        [Fact]
        public void J17_Shop()
        {
            StartGame();
            Player.Gold = 1000;
            Player.Diamonds = 5;
            Click(ShopButton);

            Assert.Same(ShopScreen, UI.CurrentScreen);
            Assert.True(ShopItemsPage.activeSelf);
            var weapons = Listed<ShopContainer>(ShopItemsParent);
            Assert.Equal(new[] { "Axe", "Gun" }, weapons.Select(c => ChildText(c, "Name")));
            Assert.False(ChildButton(weapons[0]).interactable);
            Click(ChildButton(weapons[0]));
            Assert.Equal(5, Player.Diamonds);
            Assert.False(Axe.HasBeenBought);

            Click(ChildButton(weapons[1]));
            Assert.Equal(700, Player.Gold);
            Assert.True(Gun.HasBeenBought);
            Assert.Equal(new[] { "Axe" }, Listed<ShopContainer>(ShopItemsParent).Select(c => ChildText(c, "Name")));

            Click(ShopSkinsNav);
            var skins = Listed<ShopContainer>(ShopItemsParent);
            Assert.Equal(new[] { "Hunter" }, skins.Select(c => ChildText(c, "Name")));
            Click(ChildButton(skins[0]));
            Assert.Equal(200, Player.Gold);
            Assert.Contains(Player.EquipmentData.OwnedSkins, e => e.Data == HunterSkin);
            Assert.Empty(Listed<ShopContainer>(ShopItemsParent));

            Click(ShopBoostersNav);
            Assert.True(ShopBoostersPage.activeSelf);
            Assert.False(ShopItemsPage.activeSelf);
            Assert.False(ShopBoostersNav.interactable);
            Assert.Empty(Debug.LoggedErrors);
        }
    }
}
