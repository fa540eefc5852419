// The host's part of the "ProdGame" scene: the shop's screens (equipment, boosters, diamonds for gold), the inventory
// with its model preview, and the daily rewards, each reached from a button of the main screen.
using System;
using System.Collections.Generic;
using System.Reflection;
using DefaultNamespace.DailyReward;
using Synovik.Meta.Chests;
using Synovik.Meta.Economics;
using Synovik.Meta.Equipment;
using TMPro;
using UIC;
using UILogic;
using UILogic.Inventory;
using UILogic.UIReward;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Example
{
    public static partial class GameScenes
    {
        /// <summary>
        /// Static handles on the meta screens and their widgets. BuildMetaScreens and its helpers
        /// assign each of these fields, and each later build replaces them.
        /// </summary>
        public static UIScreen ShopScreen, SkinsScreen, WeaponsScreen, DailyRewardScreen;
        public static Button ShopButton, SkinsButton, WeaponsButton, DailyRewardButton, SkinsBack, DailyRewardBack;
        public static Button ShopItemsNav, ShopBoostersNav, ShopCurrencyNav, ShopWeaponsNav, ShopSkinsNav;
        public static GameObject ShopItemsPage, ShopBoostersPage, ShopCurrencyPage;
        public static Transform ShopItemsParent, ShopBoostersParent;
        public static List<DiamondsForGold> DiamondsForGoldDeals;
        public static List<Button> DealButtons;
        public static PreviewManager Previews;
        public static Inventory SkinsInventory, WeaponsInventory;
        public static List<Reward> DailyRewardList;
        public static List<DayliRewardContainer> DailyRewardDays;
        public static GameObject[] DailyPrizeParts;

        /// What an inventory screen shows: its items, the buy/equip button and the selected item's header and price.
        public class Inventory
        {
            /// <summary>
            /// InventoryScreen fills each field once. Items is the Content object under Scroll and
            /// also serves as the controller's containers' parent. Equip and Buy are the two
            /// objects under the screen that the controller receives along with Action.
            /// </summary>
            public UIInventoryController Controller;
            public Transform Items;
            public HorizontalScrollSnap Scroll;
            public Button Action;
            public GameObject Equip, Buy;
            public TextMeshProUGUI Header, Price;
        }

        /// <summary>
        /// Builds the shop, inventory and daily-reward screens under the UI object. It reads
        /// MainScreen and Shop, so BuildGame calls it after BuildUI and after creating the Shop.
        /// Each Screen call here appends to the static Screens list, which BuildGame copies into
        /// the UICore only after this returns.
        /// </summary>
        static partial void BuildMetaScreens(GameObject ui)
        {
            ShopScreen = Screen(ui, "Shop");
            SkinsScreen = Screen(ui, "Skins");
            WeaponsScreen = Screen(ui, "Weapons");
            DailyRewardScreen = Screen(ui, "DailyReward");

            ShopButton = Widget<Button>(MainScreen, "ShopButton");
            SkinsButton = Widget<Button>(MainScreen, "SkinsButton");
            WeaponsButton = Widget<Button>(MainScreen, "WeaponsButton");
            DailyRewardButton = Widget<Button>(MainScreen, "DailyRewardButton");
            // Appends the four transitions to the main screen's extensions, after the
            // UIGameStarter that BuildUI put there. The main screen keeps the starter and gains
            // one transition per button.
            Extensions(MainScreen, Transition(ShopButton, ShopScreen), Transition(SkinsButton, SkinsScreen),
                Transition(WeaponsButton, WeaponsScreen), Transition(DailyRewardButton, DailyRewardScreen));

            // Back returns its button, and only the skins and daily-reward ones are kept in
            // fields.
            Back(ShopScreen);
            SkinsBack = Back(SkinsScreen);
            Back(WeaponsScreen);
            DailyRewardBack = Back(DailyRewardScreen);

            BuildShop();
            BuildInventory(ui);
            BuildDailyRewards();
        }

        /// <summary>
        /// Makes a child named "Back" on the screen and appends a UIPrevScreenTransition bound to
        /// it to the screen's extensions. The button is returned so callers may keep it.
        /// </summary>
        private static Button Back(UIScreen screen)
        {
            var button = Widget<Button>(screen, "Back");
            Extensions(screen, button.gameObject.AddComponent<Synovik.UI.UICore.UIPrevScreenTransition>().Set("_button", button));
            return button;
        }

        private static void BuildShop()
        {
            // Two deals: 10 diamonds for 1000 gold and 50 for 6000, that is 100 and then 120 gold
            // per diamond. This list replaces the empty one BuildGame gave the shop, and its count
            // decides how many Deal objects the currency page gets below.
            DiamondsForGoldDeals = new List<DiamondsForGold>
            {
                new DiamondsForGold().Set("diamonds", 10).Set("gold", 1000),
                new DiamondsForGold().Set("diamonds", 50).Set("gold", 6000),
            };
            Shop.Set("diamondsForGold", DiamondsForGoldDeals);

            ShopItemsNav = Widget<Button>(ShopScreen, "ItemsNav");
            ShopBoostersNav = Widget<Button>(ShopScreen, "BoostersNav");
            ShopCurrencyNav = Widget<Button>(ShopScreen, "CurrencyNav");
            ShopItemsPage = Go("Items", ShopScreen.gameObject);
            ShopBoostersPage = Go("Boosters", ShopScreen.gameObject);
            ShopCurrencyPage = Go("Currency", ShopScreen.gameObject);
            // NavEntry is a non-public type nested in UIShopNavPanel, so it is found by reflection
            // and the entries go into an array of that exact type. If there is no such nested
            // type, GetNestedType returns null and Array.CreateInstance throws.
            var navType = typeof(UIShopNavPanel).GetNestedType("NavEntry", BindingFlags.NonPublic);
            // The length 3 must match navs; with a fourth pair and no change here, SetValue would
            // throw IndexOutOfRangeException.
            var pages = Array.CreateInstance(navType, 3);
            var navs = new[] { (ShopItemsNav, ShopItemsPage), (ShopBoostersNav, ShopBoostersPage), (ShopCurrencyNav, ShopCurrencyPage) };
            for (int i = 0; i < navs.Length; i++)
            {
                // Each page starts hidden before it is handed to the panel.
                navs[i].Item2.SetActive(false);
                // Passing true lets Activator use a non-public constructor. Each entry pairs a nav
                // button with its page, in the same order as navs.
                pages.SetValue(Activator.CreateInstance(navType, true).Set("_btn", navs[i].Item1).Set("_screen", navs[i].Item2), i);
            }
            // _defaultScreen 0 is the index of the Items entry in pages.
            var nav = ShopScreen.gameObject.AddComponent<UIShopNavPanel>().Set("_defaultScreen", 0).Set("_shopScreens", pages);

            ShopWeaponsNav = Widget<Button>(ShopItemsPage.transform, "WeaponsNav");
            ShopSkinsNav = Widget<Button>(ShopItemsPage.transform, "SkinsNav");
            ShopItemsParent = Go("Content", ShopItemsPage).transform;
            // The ShopItem prefab is the template handed to the filler as _container, and its
            // widgets are made as children of it.
            var item = UnityHost.Prefab("ShopItem").AddComponent<ShopContainer>();
            item.Set("_name", Widget<Text>(item, "Name")).Set("_description", Widget<Text>(item, "Description"))
                .Set("_cost", Widget<Text>(item, "Cost")).Set("_icon", Widget<Image>(item, "Icon"))
                .Set("_buy", Widget<Button>(item, "Buy")).Set("_currency", Widget<Image>(item, "Currency"));
            // The filler is given the template, the parent it fills, the weapons and skins buttons
            // made on the Items page, and the Shop.
            var filler = ShopScreen.gameObject.AddComponent<UIShopContentFiller>().Set("_container", item)
                .Set("_containersParent", ShopItemsParent).Set("_weaponsNav", ShopWeaponsNav).Set("_skinsNav", ShopSkinsNav)
                .Set("_shop", Shop).Set("_diamond", new Sprite()).Set("_gold", new Sprite());

            ShopBoostersParent = Go("Content", ShopBoostersPage).transform;
            // Same pattern for boosters, but this template's texts are TextMeshProUGUI where
            // ShopItem uses Text.
            var booster = UnityHost.Prefab("ShopBooster").AddComponent<UIShopBoostersContainer>();
            booster.Set("_buy", Widget<Button>(booster, "Buy")).Set("_icon", Widget<Image>(booster, "Icon"))
                .Set("_name", Widget<TextMeshProUGUI>(booster, "Name")).Set("_description", Widget<TextMeshProUGUI>(booster, "Description"))
                .Set("_cost", Widget<TextMeshProUGUI>(booster, "Cost"));
            var boosters = ShopScreen.gameObject.AddComponent<UIShopBoostersController>().Set("_containersParent", ShopBoostersParent)
                .Set("_container", booster).Set("_shop", Shop);

            DealButtons = new List<Button>();
            // One container per deal, built in list order. With the two deals above this makes
            // Deal1 and Deal2, each with Price, Reward and Buy children, and DealButtons[i] is the
            // button of deals[i].
            var deals = new UIShopCurrencyContainer[DiamondsForGoldDeals.Count];
            for (int i = 0; i < deals.Length; i++)
            {
                var deal = Go("Deal" + (i + 1), ShopCurrencyPage);
                DealButtons.Add(Widget<Button>(deal.transform, "Buy"));
                deals[i] = deal.AddComponent<UIShopCurrencyContainer>().Set("_priceText", Widget<TextMeshProUGUI>(deal.transform, "Price"))
                    .Set("_rewardText", Widget<TextMeshProUGUI>(deal.transform, "Reward")).Set("_button", DealButtons[i]);
            }
            var currency = ShopScreen.gameObject.AddComponent<UIShopCurrencyController>().Set("_containers", deals).Set("_shop", Shop);

            // The four shop components become extensions of the shop screen in one call, after
            // each has been fully set up.
            Extensions(ShopScreen, nav, filler, boosters, currency);
        }

        private static void BuildInventory(GameObject ui)
        {
            // The preview manager and its camera are made under the UI object's parent rather than
            // under the UI itself. The camera is made with the position (0, 1, -5), and the
            // manager gets its distance, height difference and rotation sensitivity here.
            Previews = Go("PreviewManager", ui.transform.parent.gameObject).AddComponent<PreviewManager>()
                .Set("previewCamera", Go("PreviewCamera", ui.transform.parent.gameObject, new Vector3(0, 1, -5)).AddComponent<UnityEngine.Camera>())
                .Set("distanceToCamera", 3f).Set("heightDif", -0.5f).Set("rotateSensitivity", 10f);
            foreach (var info in Equipment)
            {
                // Infos that already have a preview are skipped, so a second build leaves the
                // first preview in place instead of making another.
                if (info.PreviewObject != null) continue;
                // The prefab name is the info's name plus "Preview", so an info named Axe would
                // use AxePreview.
                var preview = UnityHost.Prefab(info.name + "Preview").AddComponent<EquipmentPreview>();
                info.Set("previewObject", preview.Set("rotationalObject", Go("Model", preview.gameObject).transform)
                    .Set("onEnablEvent", new UnityEvent()));
            }

            // One cell template serves both inventories. Its Outline image also gets a Mask on the
            // same object, and both the Mask and the Image are handed to the cell.
            var cell = UnityHost.Prefab("InventoryItem").AddComponent<UIInventoryContainer>();
            var outline = Widget<Image>(cell, "Outline");
            cell.Set("_clickable", Widget<Button>(cell, "Select")).Set("_background", Widget<Image>(cell, "Background"))
                .Set("_outline", outline.gameObject.AddComponent<Mask>()).Set("_outlineImg", outline)
                .Set("_lock", Go("Lock", cell.gameObject));
            // The last argument becomes the controller's _skins flag: true for the skins screen,
            // false for weapons. Both calls share the cell template.
            SkinsInventory = InventoryScreen(SkinsScreen, cell, true);
            WeaponsInventory = InventoryScreen(WeaponsScreen, cell, false);
        }

        /// <summary>
        /// Makes the widgets one inventory screen needs and wires a UIInventoryController to them
        /// and to Shop. It then appends the controller to the screen's extensions and returns the
        /// handles in an Inventory.
        /// </summary>
        private static Inventory InventoryScreen(UIScreen screen, UIInventoryContainer cell, bool skins)
        {
            var inventory = new Inventory
            {
                Scroll = Widget<HorizontalScrollSnap>(screen, "Scroll"), Action = Widget<Button>(screen, "Action"),
                Equip = Go("Equip", screen.gameObject), Buy = Go("Buy", screen.gameObject),
                Header = Widget<TextMeshProUGUI>(screen, "Header"), Price = Widget<TextMeshProUGUI>(screen, "Price"),
            };
            // Items can only be made after Scroll, since it is the Content child of the scroll's
            // object.
            inventory.Items = Go("Content", inventory.Scroll.gameObject).transform;
            // The gold and diamonds icons are made under the Buy object, so they are hidden
            // whenever Buy is inactive.
            inventory.Controller = screen.gameObject.AddComponent<UIInventoryController>().Set("_containersParent", inventory.Items)
                .Set("_scrollController", inventory.Scroll).Set("_containerPrefab", cell).Set("_shop", Shop).Set("_skins", skins)
                .Set("_button", inventory.Action).Set("_equip", inventory.Equip).Set("_buy", inventory.Buy)
                .Set("_price", inventory.Price).Set("_header", inventory.Header)
                .Set("_goldIcon", Go("GoldIcon", inventory.Buy)).Set("_diamondsIcon", Go("DiamondsIcon", inventory.Buy));
            Extensions(screen, inventory.Controller);
            return inventory;
        }

        private static void BuildDailyRewards()
        {
            // Seven rewards with _id 0 to 6. The first six pass 100 * (i + 1) with type Gold, so
            // day 1 gets 100 and day 6 gets 600. The seventh passes 0 there, and 20 in the next
            // argument with type Diamonds.
            DailyRewardList = new List<Reward>();
            for (int i = 0; i < 7; i++)
            {
                DailyRewardList.Add(new Reward(null, i < 6 ? 100 * (i + 1) : 0, i < 6 ? 0 : 20, null,
                    i < 6 ? Reward.RewardType.Gold : Reward.RewardType.Diamonds).Set("_id", i));
            }
            // Replaces the dailyRewards list of the DailyRewards object that BuildGame created for
            // the Shop.
            Shop.DailyRewards.Set("dailyRewards", DailyRewardList);

            DailyRewardDays = new List<DayliRewardContainer>();
            // Day objects Day1 to Day7 are made in the same order as DailyRewardList. Days 1 to 6
            // get a DayliRewardContainer; day 7 gets a TopDailyReward, which also receives two
            // colours and a Background image. All seven then share the same widget wiring.
            for (int i = 0; i < 7; i++)
            {
                var go = Go("Day" + (i + 1), DailyRewardScreen.gameObject);
                var day = i < 6 ? go.AddComponent<DayliRewardContainer>()
                    : go.AddComponent<TopDailyReward>().Set("_today", Color.green).Set("_regular", Color.white)
                        .Set("_background", Widget<Image>(go.transform, "Background"));
                DailyRewardDays.Add(day.Set("_completed", Go("Completed", go)).Set("_fade", Go("Fade", go))
                    .Set("_collect", Widget<Button>(go.transform, "Collect")).Set("_collectImage", Widget<Image>(go.transform, "CollectImage"))
                    .Set("_day", Widget<TextMeshProUGUI>(go.transform, "Day")));
            }
            // The controller gets the containers as an array copy of DailyRewardDays, so later
            // changes to that list do not reach it.
            var controller = DailyRewardScreen.gameObject.AddComponent<DailyRewardController>()
                .Set("_containers", DailyRewardDays.ToArray()).Set("_shop", Shop).Set("_todayBtn", new Sprite())
                .Set("_regularBtn", new Sprite()).Set("_todayText", Text("Today", "Сегодня")).Set("_dayText", Text("Day", "День"))
                .Set("_rewardReceived", new RewardRewardEvent());

            // The daily prizes of today's runs, one part of the model each.
            var model = Go("PrizesModel", DailyRewardScreen.gameObject);
            // The part count comes from the shop's DailyRewards, which BuildGame sets up with
            // dailyPrizeAmount 3. With that value this loop makes Part1 to Part3.
            DailyPrizeParts = new GameObject[Shop.DailyRewards.DailyPrizeAmount];
            for (int i = 0; i < DailyPrizeParts.Length; i++)
            {
                DailyPrizeParts[i] = Go("Part" + (i + 1), model);
            }
            // UITOPT is given the model, its parts and the daily-reward controller, and it is
            // appended after the controller.
            var topt = DailyRewardScreen.gameObject.AddComponent<UITOPT>().Set("_model", model).Set("Parts", DailyPrizeParts)
                .Set("_controller", controller);
            Extensions(DailyRewardScreen, controller, topt);
        }
    }
}
