// The host's part of the reward screens of "ProdGame": free rewards for ads, the fortune wheel, day tasks,
// achievements (and their notifications in play mode), the event; the shop's reward content and the chests.
using System;
using System.Collections.Generic;
using System.Reflection;
using Synovik.Meta;
using Synovik.Meta.Chests;
using Synovik.Meta.Tasks;
using Synovik.Meta.Tasks.DayTasks;
using Synovik.UI.UILogic;
using TMPro;
using UIC;
using UILogic;
using UILogic.Events;
using UILogic.FreeReward;
using UILogic.Rewards;
using UILogic.UIReward;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScenes
    {
        #region Reward screens

        /// <summary>
        /// The five reward screens. BuildRewardScreens gives each of them a button on the main
        /// screen and a Back button, both through RewardScreenButton.
        /// </summary>
        public static UIScreen FreeRewardScreen, WheelScreen, TasksScreen, AchievementsScreen, EventsScreen;
        /// <summary>
        /// Main-screen buttons, each looked up by its destination screen's name with "Button"
        /// appended. A screen whose name has no matching widget on the main screen leaves its
        /// button unresolved.
        /// </summary>
        public static Button FreeRewardsButton, WheelButton, TasksButton, AchievementsButton, EventsButton;
        /// <summary>
        /// Three boxes, matching the three entries of the ad reward list set up at the start of
        /// BuildRewardScreens.
        /// </summary>
        public static UIFreeRewardBox[] FreeRewardBoxes;
        public static TextMeshProUGUI FreeRewardTimerText, WheelHeaderText, SpinPriceText;
        /// <summary>
        /// AdSpinButton and DiamondSpinButton belong to the FortuneWheel. AdverbSpinButton belongs
        /// to the LotteryAdverb, which is handed the same wheel.
        /// </summary>
        public static Button AdSpinButton, AdverbSpinButton, DiamondSpinButton, EventRewardButton;
        public static RectTransform Wheel;
        /// <summary>
        /// Ten highlight objects parented to the wheel. All of them start inactive.
        /// </summary>
        public static GameObject[] WheelHighlighters;
        public static Transform TasksList, AchievementsList, EventTasksList, NotificationsParent;
        public static Text EventProgressText;
        /// <summary>
        /// 300 gold with reward id 0, built by RewardOf and handed to UIEventRewardController.
        /// </summary>
        public static Reward EventReward;
        /// <summary>
        /// Built by MakeChest. GoldChest is paid in gold and can give any of the four prizes;
        /// SkinChest is paid in diamonds and has only a skin chance.
        /// </summary>
        public static Chest GoldChest, SkinChest;

        #endregion

        /// <summary>
        /// The content comes first, because the controllers below read it: ad rewards, lottery and
        /// chests. Next come the screens and their buttons, then the widgets and the controller of
        /// each screen. Every controller is registered as a screen extension only at the end, once
        /// all its fields are set.
        /// </summary>
        static partial void BuildRewardScreens(GameObject ui)
        {
            // One shared set of sprites, so the free rewards, task, achievement and event
            // controllers all receive the same gold, diamond and skin sprite objects.
            var icons = new { Gold = new Sprite(), Diamonds = new Sprite(), Skin = new Sprite() };
            // RewardOf types a reward by its diamonds. Ids 0 and 1 (50 and 100 gold) become Gold,
            // and id 2 (5 diamonds) becomes Diamonds.
            Shop.AdReward.Set("rewards", new[] { RewardOf(0, 50, 0), RewardOf(1, 100, 0), RewardOf(2, 0, 5) });
            // A diamond spin costs 10. Spins 1–2 draw from two gold rewards of equal weight 1.
            // Spins 3 to 99 have a single entry: reward id 5 with 10 diamonds.
            Shop.Lottery.Set("diamondRollPrice", 10)
                .Set("cleanRewardCounTypes", new List<Reward.RewardType> { Reward.RewardType.Diamonds })
                .Set("rewards", new List<RangeRewardEntry>
                {
                    LotterySpins(1, 2, (RewardOf(0, 100, 0), 1f), (RewardOf(1, 200, 0), 1f)),
                    LotterySpins(3, 99, (RewardOf(5, 0, 10), 1f)),
                });
            // GoldChest costs 100 gold and its prize probabilities are 0.5 gold, 0.2 diamonds, 0.2
            // skin and 0.1 weapon, summing to 1. SkinChest costs 10 diamonds and puts all its
            // weight (1) on skins.
            GoldChest = MakeChest(1, "Chest", "Сундук", Chest.CostType.Gold, 100, 0.5f, 0.2f, 0.2f, 0.1f);
            SkinChest = MakeChest(2, "Skin chest", "Сундук скинов", Chest.CostType.Diamonds, 10, 0, 0, 1, 0);

            // The screens must exist before the button calls below, since RewardScreenButton reads
            // each destination's name and adds a Back button to it.
            FreeRewardScreen = Screen(ui, "FreeRewards");
            WheelScreen = Screen(ui, "FortuneWheel");
            TasksScreen = Screen(ui, "DayTasks");
            AchievementsScreen = Screen(ui, "Achievements");
            EventsScreen = Screen(ui, "Event");
            FreeRewardsButton = RewardScreenButton(FreeRewardScreen);
            WheelButton = RewardScreenButton(WheelScreen);
            TasksButton = RewardScreenButton(TasksScreen);
            AchievementsButton = RewardScreenButton(AchievementsScreen);
            EventsButton = RewardScreenButton(EventsScreen);

            // The countdown text. It is passed to the controller as _timerText together with its
            // translated caption.
            FreeRewardTimerText = Widget<TextMeshProUGUI>(FreeRewardScreen, "Timer");
            // The controller is added now but configured only after the loop, because its _boxes
            // field needs the finished box array.
            var freeRewards = FreeRewardScreen.gameObject.AddComponent<UIFreeRewardController>();
            FreeRewardBoxes = new UIFreeRewardBox[3];
            // Each box is looked up as "Box0" to "Box2". The same Button serves as the box's
            // _adButton and hosts the Image used as _button. Its Fade, Completed and Uncompleted
            // states are child objects.
            for (int i = 0; i < FreeRewardBoxes.Length; i++)
            {
                var button = Widget<Button>(FreeRewardScreen, "Box" + i);
                FreeRewardBoxes[i] = button.gameObject.AddComponent<UIFreeRewardBox>().Set("_adButton", button)
                    .Set("_button", button.gameObject.AddComponent<Image>())
                    .Set("_icon", Widget<Image>(button, "Icon")).Set("_rewardIcon", Widget<Image>(button, "RewardIcon"))
                    .Set("_amount", Widget<TextMeshProUGUI>(button, "Amount")).Set("_fade", Go("Fade", button.gameObject))
                    .Set("_completed", Go("Completed", button.gameObject)).Set("_uncompleted", Go("Uncompleted", button.gameObject));
            }
            // The faded icon tint is mid grey with full alpha (0.5, 0.5, 0.5, 1). The unfaded tint
            // is white.
            freeRewards.Set("_boxes", FreeRewardBoxes).Set("_shop", Shop).Set("_fadenButton", new Sprite())
                .Set("_unFadenButton", new Sprite()).Set("_iconFaden", new Color(0.5f, 0.5f, 0.5f, 1f)).Set("_iconUnFaden", Color.white)
                .Set("_goldIcon", icons.Gold).Set("_diamondsIcon", icons.Diamonds).Set("_timerText", FreeRewardTimerText)
                .Set("_translations", Text("Next rewards in", "Новые награды через")).Set("_rewardReceived", new RewardRewardEvent());

            AdSpinButton = Widget<Button>(WheelScreen, "Spin");
            AdverbSpinButton = Widget<Button>(WheelScreen, "AdverbSpin");
            DiamondSpinButton = Widget<Button>(WheelScreen, "DiamondSpin");
            // The price label is a child of the diamond spin button, not of the wheel screen.
            SpinPriceText = Widget<TextMeshProUGUI>(DiamondSpinButton, "Price");
            WheelHeaderText = Widget<TextMeshProUGUI>(WheelScreen, "Header");
            Wheel = Widget<RectTransform>(WheelScreen, "Wheel");
            // Ten highlighter slots.
            WheelHighlighters = new GameObject[10];
            for (int i = 0; i < WheelHighlighters.Length; i++)
            {
                WheelHighlighters[i] = Go("Highlight" + i, Wheel.gameObject);
                WheelHighlighters[i].SetActive(false);
            }
            // LotteryButtonFadeoutData is a non-public nested type of FortuneWheel, so it is
            // reached through reflection. If that name is not found, GetNestedType returns null
            // and Activator.CreateInstance throws.
            var fadeType = typeof(FortuneWheel).GetNestedType("LotteryButtonFadeoutData", BindingFlags.NonPublic);
            // Each call adds a fresh Image and CanvasGroup to the given button. It is used once
            // for the ad spin button and once for the diamond spin button, so each gets its own
            // fade data.
            object FadeData(Button button) => Activator.CreateInstance(fadeType).Set("BackgroundImage", button.gameObject.AddComponent<Image>())
                .Set("Group", button.gameObject.AddComponent<CanvasGroup>());
            // The wheel spins up for 1 s and down for 1 s, with acceleration 360. Inactive spin
            // buttons are faded by 0.5.
            var wheel = WheelScreen.gameObject.AddComponent<FortuneWheel>().Set("_spinButton", AdSpinButton)
                .Set("_crystalsSpin", DiamondSpinButton).Set("_spinPrice", SpinPriceText).Set("_wheel", Wheel).Set("_shop", Shop)
                .Set("_highlighters", WheelHighlighters).Set("_accelerationTime", 1f).Set("_decelerationTime", 1f)
                .Set("_acceleration", 360f).Set("_wheelFade", Go("Fade", WheelScreen.gameObject))
                .Set("_wheelParticles", Go("Particles", WheelScreen.gameObject)).Set("_header", WheelHeaderText)
                .Set("_adSpinButtonData", FadeData(AdSpinButton)).Set("_crystalsSpinButtonData", FadeData(DiamondSpinButton))
                .Set("_activeBtn", new Sprite()).Set("_inactiveBtn", new Sprite()).Set("_buttonsFade", 0.5f)
                .Set("_tryUrLuck", Text("Try your luck!", "Испытай удачу!"));
            // The LotteryAdverb is given the wheel configured just above as its _wheel.
            AdverbSpinButton.gameObject.AddComponent<LotteryAdverb>().Set("_wheel", wheel).Set("_adButton", AdverbSpinButton);

            TasksList = Go("List", TasksScreen.gameObject).transform;
            // RewardTaskRow builds the row prefab that becomes the controller's _container. Rows
            // go under TasksList.
            var tasks = TasksScreen.gameObject.AddComponent<UITasksController>().Set("_container", RewardTaskRow<UITaskContainer>("TaskRow"))
                .Set("_tasksParent", TasksList).Set("_gold", icons.Gold).Set("_diamonds", icons.Diamonds).Set("_skin", icons.Skin);

            AchievementsList = Go("List", AchievementsScreen.gameObject).transform;
            // Uses the same row builder as day tasks, with a separate prefab name and container
            // type.
            var achievements = AchievementsScreen.gameObject.AddComponent<UIAchievementsController>()
                .Set("_container", RewardTaskRow<UIAchievementsContainer>("AchievementRow")).Set("_tasksParent", AchievementsList)
                .Set("_gold", icons.Gold).Set("_diamonds", icons.Diamonds).Set("_skin", icons.Skin);

            // The notifications sit on the play screen rather than the achievements screen, so
            // they appear during a run.
            NotificationsParent = Go("Notifications", PlayScreen.gameObject).transform;
            // Each notification shows Head and Message texts and an icon for 2 s, animated by its
            // own Animator.
            var notification = UnityHost.Prefab("Notification").AddComponent<UIPLNotificationContainer>();
            notification.Set("_message", Widget<TextMeshProUGUI>(notification, "Message")).Set("_head", Widget<TextMeshProUGUI>(notification, "Head"))
                .Set("_icon", Widget<Image>(notification, "Icon")).Set("_anim", notification.gameObject.AddComponent<Animator>())
                .Set("_duration", 2f);
            var notifications = PlayScreen.gameObject.AddComponent<UIPLNotificationsController>()
                .Set("_containersParent", NotificationsParent).Set("_container", notification)
                .Set("_head", Text("Achievement!", "Достижение!")).Set("_icon", new Sprite())
                .Set("_achievementCongrats", Text("Congratulations!", "Поздравляем!"));

            EventTasksList = Go("List", EventsScreen.gameObject).transform;
            // The event row is wired by hand rather than through RewardTaskRow. Its texts are
            // legacy Text components, not TextMeshProUGUI, and it has no Completed object.
            var eventRow = UnityHost.Prefab("EventTaskRow").AddComponent<UIEventsContainer>();
            var eventCollect = Widget<Button>(eventRow, "Collect");
            eventRow.Set("_name", Widget<Text>(eventRow, "Name")).Set("_description", Widget<Text>(eventRow, "Description"))
                .Set("_reward", Widget<Text>(eventRow, "Reward")).Set("_progressSlider", Widget<Slider>(eventRow, "Progress"))
                .Set("_progressText", Widget<Text>(eventRow, "ProgressText")).Set("_collectReward", eventCollect)
                .Set("_rewardType", Widget<Image>(eventRow, "RewardType"));
            var events = EventsScreen.gameObject.AddComponent<UIEventsController>().Set("_container", eventRow)
                .Set("_tasksParent", EventTasksList).Set("_gold", icons.Gold).Set("_diamonds", icons.Diamonds).Set("_skin", icons.Skin)
                .Set("_completedText", Text("Completed", "Выполнено"));
            EventRewardButton = Widget<Button>(EventsScreen, "CollectEventReward");
            EventProgressText = Widget<Text>(EventsScreen, "EventProgress");
            // Kept in a public field so the same Reward instance given to the controller as
            // _reward can also be reached from outside.
            EventReward = RewardOf(0, 300, 0);
            // RewardScreen has to be built, with its RewardIdicator extension, before this runs.
            // Otherwise GetExtension has nothing to return here.
            var eventReward = EventsScreen.gameObject.AddComponent<UIEventRewardController>()
                .Set("_slider", Widget<Slider>(EventsScreen, "EventSlider")).Set("_count", EventProgressText)
                .Set("_collect", EventRewardButton).Set("_reward", EventReward)
                .Set("_rewardIdicator", RewardScreen.GetExtension<RewardIdicator>());

            // Registration comes last so every controller is fully configured first. The events
            // screen gets both its task list and its reward controller, and the notifications
            // attach to the play screen.
            Extensions(FreeRewardScreen, freeRewards);
            Extensions(WheelScreen, wheel);
            Extensions(TasksScreen, tasks);
            Extensions(AchievementsScreen, achievements);
            Extensions(PlayScreen, notifications);
            Extensions(EventsScreen, events, eventReward);
        }

        /// The current event's tasks (event id 1): day task content that the loader's MetaEntityManager holds with the day
        /// tasks, so that a saved game that refers to them loads.
        public static List<DayTaskInfo> EventTasks() => new List<DayTaskInfo>
        {
            Task<DayTaskInfo>(101, "Event: collect coins", "Событие: собери монеты", TaskInfo.TaskType.CoinsCollected, 5, 20)
                .Set("isEventTask", true).Set("eventID", 1).Set("prizeCurrency", TaskInfo.PrizeType.Gold),
            Task<DayTaskInfo>(102, "Event: kill zombies", "Событие: убей зомби", TaskInfo.TaskType.ZombiesKilled, 2, 3)
                .Set("isEventTask", true).Set("eventID", 1).Set("prizeCurrency", TaskInfo.PrizeType.Diamonds),
        };

        /// The main screen's button to the reward screen, which has a Back button as the shop's screens have.
        private static Button RewardScreenButton(UIScreen destination)
        {
            // The widget name comes from the destination, e.g. the "DayTasks" screen pairs with
            // "DayTasksButton".
            var button = Widget<Button>(MainScreen, destination.name + "Button");
            // The transition is registered as an extension of the main screen, where the button
            // lives, not of the destination.
            Extensions(MainScreen, button.gameObject.AddComponent<UITransition>()
                .Set("_transition", new UITransitionEntry(button).Set("_destination", destination)));
            Back(destination);
            return button;
        }

        /// A list row prefab of a task screen: name, description, reward, progress, collect button.
        private static T RewardTaskRow<T>(string name) where T : UIContainer
        {
            // The container types share these field names, so one builder serves both
            // UITaskContainer and UIAchievementsContainer. The prefab needs children named Name,
            // Description, Reward, Progress, ProgressText, Collect and RewardType.
            var row = UnityHost.Prefab(name).AddComponent<T>();
            // Every text is TextMeshProUGUI except ProgressText, which is a legacy Text.
            return row.Set("_name", Widget<TextMeshProUGUI>(row, "Name")).Set("_description", Widget<TextMeshProUGUI>(row, "Description"))
                .Set("_reward", Widget<TextMeshProUGUI>(row, "Reward")).Set("_progressSlider", Widget<Slider>(row, "Progress"))
                .Set("_progressText", Widget<Text>(row, "ProgressText")).Set("_collectReward", Widget<Button>(row, "Collect"))
                .Set("_rewardType", Widget<Image>(row, "RewardType")).Set("_completed", Go("Completed", row.gameObject));
        }

        /// <summary>
        /// The type is Diamonds whenever diamonds &gt; 0, otherwise Gold. So RewardOf(5, 0, 10) is
        /// Diamonds and RewardOf(0, 300, 0) is Gold, while a reward with both gold and diamonds
        /// would be typed Diamonds.
        /// </summary>
        private static Reward RewardOf(int id, int gold, int diamonds) =>
            new Reward(null, gold, diamonds, null, diamonds > 0 ? Reward.RewardType.Diamonds : Reward.RewardType.Gold).Set("_id", id);

        /// <summary>
        /// Wraps (reward, probability) pairs in RewardEntry objects for the spin numbers min to
        /// max. LotterySpins(3, 99, …) covers spins 3 through 99.
        /// </summary>
        private static RangeRewardEntry LotterySpins(int min, int max, params (Reward Reward, float Probability)[] entries)
        {
            var list = new List<RewardEntry>();
            foreach (var (reward, probability) in entries) list.Add(new RewardEntry().Set("reward", reward).Set("probability", probability));
            return new RangeRewardEntry().Set("rewardEntries", list).Set("minSpin", min).Set("maxSpin", max);
        }

        /// <summary>
        /// Only the cost and the four probabilities differ between chests. The amounts are always
        /// 50–150 gold and 1–5 diamonds, with one item entry of value 1 at probability 1.
        /// </summary>
        private static Chest MakeChest(int id, string en, string ru, Chest.CostType costType, int cost,
            float gold, float diamonds, float skin, float weapon)
        {
            var potential = new PotentialReward()
                .Set("gold", new RangeProbabilityPair().Set("minValue", 50).Set("maxValue", 150).Set("probability", gold))
                .Set("diamonds", new RangeProbabilityPair().Set("minValue", 1).Set("maxValue", 5).Set("probability", diamonds))
                .Set("items", new List<ValueProbabilityPair> { new ValueProbabilityPair().Set("value", 1).Set("probability", 1f) })
                .Set("skinProbability", skin).Set("weaponProbability", weapon);
            // The name and the description get the same translated text.
            var chest = ScriptableObject.CreateInstance<Chest>().Set("chestID", id).Set("avatar", new Sprite())
                .Set("_name", Text(en, ru)).Set("description", Text(en, ru)).Set("costType", costType).Set("cost", cost)
                .Set("potentialReward", potential);
            // Set after creation, so the chest asset carries its English name.
            chest.name = en;
            return chest;
        }
    }
}
