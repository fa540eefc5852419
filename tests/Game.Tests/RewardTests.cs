/*
 * Drives the game's reward features through their UI and data managers: free ad rewards, the
 * fortune wheel, chests, day tasks, achievements and events. Each test starts the game from
 * GameTest, presses buttons by invoking their onClick events, and advances the host with
 * UnityHost.Frame or Run. It then checks currencies, screen state and the logged errors. Timers
 * are never waited out: Pass moves a Timespan's private start back by reflection, so its elapsed
 * time jumps at once. The small helpers find UI children by name and read their text from either
 * text component.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using PG.Timespan;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using TMPro;
using UILogic;
using UILogic.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    public class RewardTests : GameTest
    {
        private static ShopDataManager ShopData => ManagerSingleton<ShopDataManager>.Instance;
        private static TasksDataManager Tasks => ManagerSingleton<TasksDataManager>.Instance;

        /// Wall-clock time passes for a running span.
        private static void Pass(Timespan span, float seconds)
        {
            // Reads and writes the private startTicks field, subtracting the seconds as ticks
            // (10,000,000 per second), so 3600 s moves the start 36,000,000,000 ticks earlier.
            // Calls add up: Pass(span, 3590) followed by Pass(span, 10) leaves the span a full
            // hour old.
            var start = typeof(Timespan).GetField("startTicks", BindingFlags.Instance | BindingFlags.NonPublic);
            start.SetValue(span, (long)start.GetValue(span) - TimeSpan.FromSeconds(seconds).Ticks);
        }

        private static void Open(Button transition)
        {
            // Invokes the click listeners directly, then advances one frame, so whatever the click
            // opened has had a frame before the caller asserts on it.
            transition.onClick.Invoke();
            UnityHost.Frame();
        }

        /// <summary>
        /// Rows are read by position, so row 0 is the list transform's first child; the result is
        /// null when that child lacks a T.
        /// </summary>
        private static T Row<T>(Transform list, int index) where T : Component => list.GetChild(index).GetComponent<T>();

        /// <summary>
        /// Searches only direct children and returns the first whose name matches exactly, or null;
        /// a deeper descendant with that name is not found.
        /// </summary>
        private static GameObject Child(Component parent, string name)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
                if (parent.transform.GetChild(i).name == name) return parent.transform.GetChild(i).gameObject;
            return null;
        }

        /// <summary>
        /// Tries the TextMesh Pro text first and falls back to a legacy UI Text, so rows built with
        /// either component can be read. If the child is missing, Child returns null and the call
        /// throws.
        /// </summary>
        private static string TextOf(Component row, string child) =>
            Child(row, child).GetComponent<TextMeshProUGUI>()?.text ?? Child(row, child).GetComponent<Text>().text;

        [Fact]
        public void FreeRewards()
        {
            StartGame();
            Open(GameScenes.FreeRewardsButton);
            var boxes = GameScenes.FreeRewardBoxes;
            // The three boxes show 50, 100 and 5, and at first only box 0 is without its fade, so
            // they are claimed in order.
            Assert.Equal(new[] { "x50", "x100", "x5" }, boxes.Select(b => TextOf(b, "Amount")));
            Assert.False(Child(boxes[0], "Fade").activeSelf);
            Assert.True(Child(boxes[1], "Fade").activeSelf);

            // Four clicks in all: one per box in order, then box 0 again. Four ads are counted
            // below, yet gold is only 50 + 100 = 150 and diamonds 5, so the extra click pays
            // nothing.
            foreach (var box in boxes) box.GetComponent<Button>().onClick.Invoke();
            boxes[0].GetComponent<Button>().onClick.Invoke();

            Assert.Equal(150, Player.Gold);
            Assert.Equal(5, Player.Diamonds);
            Assert.Equal(4, Advertisements.Instance.RewardedVideosShown);
            // -1 marks that every box has been taken, and each box then shows both its fade and
            // its completed mark.
            Assert.Equal(-1, GameScenes.Shop.AdReward.CurrentRewardLevel);
            Assert.All(boxes, b => Assert.True(Child(b, "Fade").activeSelf && Child(b, "Completed").activeSelf));
            UnityHost.Run(1f);
            // One second after the last claim, the four-hour timer reads 03:59:5x. Only this
            // prefix is matched, so frame timing cannot change the result.
            Assert.StartsWith("Next rewards in 03:59:5", GameScenes.FreeRewardTimerText.text);

            // Ages the timer by the whole four hours. Leaving through Back and reopening lets the
            // screen refresh, and the level returns to 0 with box 0 open again.
            Pass(ShopData.AdRewardTimespan, 4 * 3600);
            Child(GameScenes.FreeRewardScreen, "Back").GetComponent<Button>().onClick.Invoke();
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Open(GameScenes.FreeRewardsButton);

            Assert.Equal(0, GameScenes.Shop.AdReward.CurrentRewardLevel);
            Assert.False(Child(boxes[0], "Fade").activeSelf);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void FortuneWheel()
        {
            StartGame();
            // 25 diamonds against the price of 10 shown below leave 15 after the one diamond spin
            // at the end.
            Player.Diamonds = 25;
            Open(GameScenes.WheelButton);
            Assert.Equal("Try your luck!", GameScenes.WheelHeaderText.text);
            Assert.Equal("10", GameScenes.SpinPriceText.text);

            // The ad button's own ad is the one ad for its spin; the wheel's Spin while it spins adds nothing.
            GameScenes.AdverbSpinButton.onClick.Invoke();
            GameScenes.AdSpinButton.onClick.Invoke();
            Assert.Equal(1, Advertisements.Instance.RewardedVideosShown);
            // No gold a second into the spin: the prize is paid when the wheel stops, and the
            // further 1.5 s covers that.
            UnityHost.Run(1f);
            Assert.Equal(0, Player.Gold);
            UnityHost.Run(1.5f);

            // The one active highlighter marks the landed sector i. The prize is 100 · (i + 1)
            // gold, so sector 3 pays 400, and the wheel rests at 3 · 36 = 108 degrees, within half
            // a degree.
            var sector = Array.FindIndex(GameScenes.WheelHighlighters, h => h.activeSelf);
            Assert.Equal(sector * 100 + 100, Player.Gold);
            Assert.Equal(sector * 36f, GameScenes.Wheel.rotation.eulerAngles.z, 0.5f);
            // A used ad spin locks for an hour: the header counts down from 00:59:5x.
            Assert.False(GameScenes.Shop.Lottery.CanRollForAd);
            Assert.False(GameScenes.AdSpinButton.interactable);
            Assert.StartsWith("00:59:5", GameScenes.WheelHeaderText.text);

            var gold = Player.Gold;
            // The locked ad button adds nothing; only the diamond spin rolls, costing 10 of the 25
            // diamonds.
            GameScenes.AdSpinButton.onClick.Invoke();
            GameScenes.DiamondSpinButton.onClick.Invoke();
            UnityHost.Run(2.5f);

            sector = Array.FindIndex(GameScenes.WheelHighlighters, h => h.activeSelf);
            Assert.Equal(15, Player.Diamonds);
            Assert.Equal(gold + sector * 100 + 100, Player.Gold);
            // The counter is 1 after StartGame, as the roll counter test shows, and each of the
            // two gold spins adds one: 1 + 2 = 3.
            Assert.Equal(3, ShopData.LotteryRollCounts);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void Chests()
        {
            StartGame();
            Player.Gold = 1000;
            // A fixed seed makes the chest rolls below repeatable.
            Random.InitState(7);

            // Buy takes the chest's 100 gold and returns the reward without granting it. Recieve
            // then adds its gold and diamonds and marks any equipment as bought.
            var reward = GameScenes.GoldChest.Buy();
            Assert.Equal(900, Player.Gold);
            var (gold, diamonds) = (Player.Gold, Player.Diamonds);
            reward.Recieve();
            Assert.Equal(gold + reward.Gold, Player.Gold);
            Assert.Equal(diamonds + reward.Diamonds, Player.Diamonds);
            Assert.True(reward.Equipment == null || reward.Equipment.HasBeenBought);

            gold = Player.Gold;
            // Two rerolls cost 33 and then 66, and the next one would cost 133, so the reroll
            // price grows each time.
            Assert.NotNull(GameScenes.GoldChest.Reroll());
            Assert.NotNull(GameScenes.GoldChest.Reroll());
            Assert.Equal(gold - 33 - 66, Player.Gold);
            Assert.Equal(133, GameScenes.GoldChest.PotentialReward.RerollCost);

            // No item of the rolled rarity: an item of the type; no skins and only a range weapon: no skin, the gun.
            GameScenes.SkinChest.PotentialReward.Set("items", new System.Collections.Generic.List<ValueProbabilityPair>
                { new ValueProbabilityPair().Set("value", 2).Set("probability", 1f) });
            // With every pick forced to the single entry whose value is 2, the chest still returns
            // an item of the hunter skin's class.
            Assert.Equal(GameScenes.HunterSkin.EquipmentClass, GameScenes.SkinChest.PotentialReward.GenerateReward().Equipment.EquipmentClass);
            var equipment = Synovik.Meta.MetaEntityManager.Instance.EquipmentData;
            // The keys are copied with ToList first, because removing from the dictionary while
            // enumerating it would throw. Afterwards the gun is the only equipment left.
            foreach (var id in equipment.Where(pair => pair.Value != GameScenes.Gun).Select(pair => pair.Key).ToList()) equipment.Remove(id);
            // Fifty rolls: at the weapon share of about 0.1 seen in the probability test, the
            // chance of no weapon is 0.9^50, about 0.5 percent. The generator still follows seed
            // 7, so the outcome is fixed.
            var rolls = Enumerable.Range(0, 50).Select(_ => GameScenes.GoldChest.PotentialReward.GenerateReward()).ToList();
            Assert.DoesNotContain(rolls, r => r.RewardClass == Reward.RewardType.Skin);
            Assert.Contains(rolls, r => r.Equipment == GameScenes.Gun);
        }

        [Fact]
        public void DayTasks()
        {
            StartGame();
            Open(GameScenes.TasksButton);
            var tasks = Tasks.AvailableDayTasks;
            // Four rows and four distinct task classes: the list holds one task per class.
            Assert.Equal(4, GameScenes.TasksList.childCount);
            Assert.Equal(4, tasks.Select(t => t.DayTaskData.TaskClass).Distinct().Count());
            var row = Row<UITaskContainer>(GameScenes.TasksList, 0);
            var task = tasks[0];
            Assert.Equal(task.DayTaskData.Name, TextOf(row, "Name"));
            Assert.Equal($"0/{task.Target}", TextOf(row, "ProgressText"));
            Assert.False(Child(row, "Collect").activeSelf);

            // Completes task 0 by raising its statistic by the full target. The Collect button
            // shows only after leaving with Back and reopening the screen.
            AddProgress(task.DayTaskData.TaskClass, task.Target);
            Child(GameScenes.TasksScreen, "Back").GetComponent<Button>().onClick.Invoke();
            Open(GameScenes.TasksButton);
            Assert.True(Child(row, "Collect").activeSelf);
            var (gold, diamonds) = (Player.Gold, Player.Diamonds);
            Child(row, "Collect").GetComponent<Button>().onClick.Invoke();

            // Gold and diamonds are summed because the test does not fix which currency the
            // level-0 prize pays; either way the sum grows by the prize.
            Assert.Equal(gold + diamonds + task.DayTaskData.TaskData(0).Prize, Player.Gold + Player.Diamonds);
            Assert.Equal(1, task.CurrentLevel);
            Assert.True(Child(row, "Completed").activeSelf);

            // Single requires exactly one non-event task outside the current list, and changing
            // slot 2 must bring in that one.
            var unused = GameScenes.DayTasks.Single(info => !info.IsEventTask && tasks.All(t => t.DayTaskData != info));
            Tasks.ChangeDayTaskAtPosition(2);
            Assert.Same(unused, Tasks.AvailableDayTasks[2].DayTaskData);

            // Levels of a day task count each from the previous one's target: 5, then 10 more, then 20 more.
            var levels = new[] { 5, 10, 20 }.Select(t => new Synovik.Meta.Tasks.TaskLevelData().Set("target", t).Set("prize", 1)).ToArray();
            var three = ScriptableObject.CreateInstance<Synovik.Meta.Tasks.DayTasks.DayTaskInfo>()
                .Set("taskType", Synovik.Meta.Tasks.TaskInfo.TaskType.CoinsCollected).Set("perLevelData", levels).GetInstance();
            // 15 coins: level 1 needs 5 and level 2 needs 10 more, so 15 − 5 − 10 leaves 0 toward
            // the 20 of level 3, and both rewards can be taken.
            Stats.CoinsCollected += 15;
            three.ReceiveReward();
            three.ReceiveReward();
            Assert.Equal((2, 0), (three.CurrentLevel, three.TaskProgress));

            // Five tasks of three classes: the next day's list has three tasks.
            foreach (var info in GameScenes.DayTasks.Skip(3).Take(2)) info.Set("taskType", Synovik.Meta.Tasks.TaskInfo.TaskType.CoinsCollected);
            // The day timer is private, so it is read by reflection and aged a full day, which
            // makes a new list. With one task per class, three classes give three entries.
            Pass((Timespan)typeof(TasksDataManager).GetField("dayTasksTimespan", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Tasks), 86400);
            Assert.Equal(3, Tasks.AvailableDayTasks.Count);
        }

        [Fact]
        public void Achievements()
        {
            StartRun();
            // 99 plus the coin touched next makes 100, which completes the achievement shown as
            // Collector.
            Stats.CoinsCollected = 99;
            Touch(GameScenes.CoinPrefab.Spawn(GameScenes.Runner.transform.position));

            var notice = GameScenes.NotificationsParent.GetChild(0);
            Assert.True(notice.gameObject.activeSelf);
            Assert.Equal("Achievement!", TextOf(notice, "Head"));
            Assert.Equal("Collector", TextOf(notice, "Message"));
            Assert.Equal("Show", notice.GetComponent<Animator>().LastPlayed);
            // A second achievement waits its turn; after a pause it is shown.
            Stats.ZombiesKilled = 10;
            GameScenes.PauseButton.onClick.Invoke();
            GameScenes.ContinueButton.onClick.Invoke();
            Assert.True(notice.gameObject.activeSelf);
            Assert.Equal("Zombie hunter", TextOf(notice, "Message"));

            // Clears the screen stack left by the run, so the achievements screen opens from a
            // known state.
            GameScenes.UI.ResetStack();
            Open(GameScenes.AchievementsButton);
            var row = Row<UIAchievementsContainer>(GameScenes.AchievementsList, 1);
            Assert.Equal("100/100", TextOf(row, "ProgressText"));
            // Two clicks pay the 5 diamonds once. The row then moves to its next level: 100 of
            // 1000, a reward of 20, and Collect hidden.
            Child(row, "Collect").GetComponent<Button>().onClick.Invoke();
            Child(row, "Collect").GetComponent<Button>().onClick.Invoke();

            Assert.Equal(5, Player.Diamonds);
            Assert.Equal("100/1000", TextOf(row, "ProgressText"));
            Assert.Equal("20", TextOf(row, "Reward"));
            Assert.False(Child(row, "Collect").activeSelf);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void Events()
        {
            // A run that scored, with a coin, ended through its reward screen.
            StartRun();
            Touch(GameScenes.CoinPrefab.Spawn(GameScenes.Runner.transform.position));
            GameScenes.PauseButton.onClick.Invoke();
            GameScenes.ExitButton.onClick.Invoke();
            GameScenes.HighScoreNextButton.onClick.Invoke();
            GameScenes.NextButton.onClick.Invoke();
            Assert.Equal(0, GameScenes.RewardScreen.GetExtension<UILogic.Rewards.RewardIdicator>().ScoreValue);
            // A run that scored, without a coin, whose reward screen closes by itself.
            GameScenes.StartButton.onClick.Invoke();
            UnityHost.Run(1f);
            GameScenes.PauseButton.onClick.Invoke();
            GameScenes.ExitButton.onClick.Invoke();
            Assert.NotSame(GameScenes.RewardScreen, GameScenes.RewardsUI.CurrentScreen);
            Open(GameScenes.EventsButton);
            var rows = new[] { Row<UIEventsContainer>(GameScenes.EventTasksList, 0), Row<UIEventsContainer>(GameScenes.EventTasksList, 1) };
            Assert.Equal("Event: collect coins", TextOf(rows[0], "Name"));
            // The one coin from the first run counts 1 of 5 toward the coin event. The overall
            // event counter counts finished tasks, 0 of 2.
            Assert.Equal("1/5", TextOf(rows[0], "ProgressText"));
            Assert.Equal("0/2", GameScenes.EventProgressText.text);

            // 4 more coins reach 5/5 and 2 kills finish the second task; Back and reopening
            // refreshes the rows.
            Stats.CoinsCollected += 4;
            Stats.ZombiesKilled += 2;
            GameScenes.UI.Back();
            Open(GameScenes.EventsButton);
            Assert.Equal("5/5", TextOf(rows[0], "ProgressText"));
            foreach (var row in rows) Child(row, "Collect").GetComponent<Button>().onClick.Invoke();
            // The 21 gold includes the 1 gold from the first run's coin.
            Assert.Equal((21, 3), (Player.Gold, Player.Diamonds));
            Assert.Equal("Completed", TextOf(rows[1], "Reward"));
            // The overall counter updates only after a short delay, and 0.6 s covers it.
            UnityHost.Run(0.6f);
            Assert.Equal("2/2", GameScenes.EventProgressText.text);

            // The second press pays nothing: 21 + 300 = 321. The reward screen shows the 300 with
            // the score line hidden, and the event reward can no longer be taken.
            GameScenes.EventRewardButton.onClick.Invoke();
            GameScenes.EventRewardButton.onClick.Invoke();

            Assert.Equal(321, Player.Gold);
            Assert.Same(GameScenes.RewardScreen, GameScenes.RewardsUI.CurrentScreen);
            Assert.Equal("x 300", GameScenes.RewardGoldText.text);
            Assert.False(GameScenes.RewardScoreText.gameObject.activeSelf);
            Assert.False(Tasks.CanGetRewardForCurrentEvent);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void FreeRewardsKeepTheirTurnUntilTheTimerRunsOut()
        {
            StartGame();
            Open(GameScenes.FreeRewardsButton);
            GameScenes.FreeRewardBoxes[0].GetComponent<Button>().onClick.Invoke();

            // A minute short of four hours. Unlike the full four hours in FreeRewards, the claimed
            // level 1 is kept and box 1 is the open one.
            Pass(ShopData.AdRewardTimespan, 4 * 3600 - 60);
            GameScenes.UI.Back();
            Open(GameScenes.FreeRewardsButton);

            Assert.Equal(1, GameScenes.Shop.AdReward.CurrentRewardLevel);
            Assert.False(Child(GameScenes.FreeRewardBoxes[1], "Fade").activeSelf);
        }

        [Fact]
        public void AdSpinComesBackAfterAnHourAndDayTasksAfterADay()
        {
            StartGame();
            var lottery = GameScenes.Shop.Lottery;
            Assert.NotNull(lottery.RollForAd());
            // A second ad roll right away returns null.
            Assert.Null(lottery.RollForAd());
            // The passes add up: 3590 s leaves the roll locked, and 10 more make the full 3600 s,
            // which unlocks it.
            Pass(ShopData.AdRollTimeSpan, 3590);
            Assert.False(lottery.CanRollForAd);
            Pass(ShopData.AdRollTimeSpan, 10);
            Assert.True(lottery.CanRollForAd);

            var tasks = Tasks.AvailableDayTasks;
            var day = (Timespan)typeof(TasksDataManager).GetField("dayTasksTimespan", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Tasks);
            // One second short of a day the very same list object comes back; the last second
            // makes a new one.
            Pass(day, 86399);
            Assert.Same(tasks, Tasks.AvailableDayTasks);
            Pass(day, 1);
            Assert.NotSame(tasks, Tasks.AvailableDayTasks);
            Assert.Equal(4, Tasks.AvailableDayTasks.Select(t => t.DayTaskData).Distinct().Count());
            // The new day's timer has just restarted, so about a day remains, with ten seconds of
            // slack.
            Assert.InRange(Tasks.RemainingDayTasksTime, 86390, 86400);
        }

        [Fact]
        public void FailedAdGivesNoFreeRewardAndNoSpin()
        {
            StartGame();
            Advertisements.Instance.WillFail = true;
            Open(GameScenes.FreeRewardsButton);
            GameScenes.FreeRewardBoxes[0].GetComponent<Button>().onClick.Invoke();
            GameScenes.UI.Back();
            Open(GameScenes.WheelButton);
            GameScenes.AdSpinButton.onClick.Invoke();
            // 2.5 s is long enough for a spin to finish, as in FortuneWheel, so no gold means none
            // was paid.
            UnityHost.Run(2.5f);

            Assert.Equal(0, Player.Gold);
            Assert.Equal(0, GameScenes.Shop.AdReward.CurrentRewardLevel);
            // After a failed ad the free rewards stay at level 0 and the ad spin stays available.
            Assert.True(GameScenes.Shop.Lottery.CanRollForAd);
        }

        [Fact]
        public void RollCounterPicksTheWheelTableAndARareRewardResetsIt()
        {
            StartGame();
            Player.Diamonds = 30;
            var lottery = GameScenes.Shop.Lottery;

            // Each tuple records the reward type and the roll counter right after its roll. Three
            // rolls at 10 spend all 30 diamonds.
            var rolls = Enumerable.Range(0, 3).Select(_ => (lottery.RollForDiamonds().RewardClass, ShopData.LotteryRollCounts)).ToArray();

            // The counter goes to 2 and then 3 with gold rewards; the diamond reward then puts it
            // back to 1.
            Assert.Equal(new[] { (Reward.RewardType.Gold, 2), (Reward.RewardType.Gold, 3), (Reward.RewardType.Diamonds, 1) }, rolls);
            Assert.Equal(0, Player.Diamonds);
            // With no diamonds left, the roll is refused with null.
            Assert.Null(lottery.RollForDiamonds());
        }

        [Fact]
        public void ChestRewardTypesFollowTheirProbabilities()
        {
            StartGame();
            Random.InitState(1);
            // 4000 seeded draws are grouped by type into fractions. The 0.03 tolerance is about
            // 3.8 standard deviations at p = 0.5, since sqrt(0.25 / 4000) ≈ 0.0079.
            var counts = Enumerable.Range(0, 4000).Select(_ => GameScenes.GoldChest.PotentialReward.GenerateReward())
                .GroupBy(r => r.RewardClass).ToDictionary(g => g.Key, g => g.Count() / 4000f);

            Assert.Equal(0.5f, counts[Reward.RewardType.Gold], 0.03f);
            Assert.Equal(0.2f, counts[Reward.RewardType.Diamonds], 0.03f);
            Assert.Equal(0.2f, counts[Reward.RewardType.Skin], 0.03f);
            Assert.Equal(0.1f, counts[Reward.RewardType.Weapon], 0.03f);
        }

        [Fact]
        public void ChestWithoutProbabilitiesFallsThroughToGold()
        {
            StartGame();
            // With the skin probability at 0 the roll ends with gold, and it logs the error
            // checked below.
            GameScenes.SkinChest.PotentialReward.Set("skinProbability", 0f);

            Assert.Equal(Reward.RewardType.Gold, GameScenes.SkinChest.PotentialReward.GenerateReward().RewardClass);
            Assert.Contains(Debug.LoggedErrors, e => e.Contains("Failed to calculate reward correctly"));
        }

        [Fact]
        public void ChestNeedsItsPriceAndTheRerollCost()
        {
            StartGame();
            Player.Gold = 99;
            // 99 gold is short of the 100 price. 133 buys the chest and leaves exactly the 33 that
            // the first reroll takes.
            Assert.Null(GameScenes.GoldChest.Buy());
            Player.Gold = 133;
            Assert.NotNull(GameScenes.GoldChest.Buy());

            Assert.Equal(33, Player.Gold);
            Assert.NotNull(GameScenes.GoldChest.Reroll());
            Assert.Equal(0, Player.Gold);
        }

        [Fact]
        public void OwnedItemFromAChestRefundsItsCostInGold()
        {
            StartGame();
            Player.Diamonds = 1000;
            Random.InitState(3);
            Reward Hunter()
            {
                Reward reward;
                // Keeps buying skin chests, each paid in diamonds, until one rolls the hunter
                // skin; the seed fixes how many buys this takes.
                do reward = GameScenes.SkinChest.Buy(); while (reward.Equipment != GameScenes.HunterSkin);
                return reward;
            }

            Hunter().Recieve();
            Assert.True(GameScenes.HunterSkin.HasBeenBought);
            Assert.Equal(0, Player.Gold);
            Hunter().Recieve();
            // The hunter skin is already owned, so the second copy pays 500 gold instead.
            Assert.Equal(500, Player.Gold);
        }

        [Fact]
        public void FirstDayTaskCanBeChanged()
        {
            StartGame();
            var task = Tasks.AvailableDayTasks[0];

            Tasks.ChangeDayTaskAtPosition(0);

            Assert.NotSame(task, Tasks.AvailableDayTasks[0]);
        }

        [Fact]
        public void AchievementCompletedOutsideARunIsShownWhenPlayStarts()
        {
            StartGame();
            Player.TutorialPassed = true;
            // Ten kills outside a run raise no notice yet; it appears once Start begins play.
            Stats.ZombiesKilled = 10;
            Assert.Equal(0, GameScenes.NotificationsParent.childCount);

            GameScenes.StartButton.onClick.Invoke();

            Assert.Equal("Zombie hunter", TextOf(GameScenes.NotificationsParent.GetChild(0), "Message"));
        }

        private static void AddProgress(Synovik.Meta.Tasks.TaskInfo.TaskType type, int amount)
        {
            // Finds the statistics property named exactly like the task type, e.g. CoinsCollected,
            // and adds the amount to its int value. For a type with no matching property,
            // GetProperty returns null and the next line throws.
            var statistic = typeof(StatisticsDataManager).GetProperty(type.ToString());
            statistic.SetValue(Stats, (int)statistic.GetValue(Stats) + amount);
        }
    }
}
