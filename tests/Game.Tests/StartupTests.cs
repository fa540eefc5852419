/*
 * Starts the game through its scene loader and carries progress across a quit and a fresh process
 * by way of the save file. The save tests follow one order: change state, Quit, NewProcess, then
 * StartGame, so every value checked afterwards must have come back from disk. A missing or
 * unreadable save gives a new player, and only the unreadable one logs a load failure.
 */
using System.IO;
using System.Linq;
using Example;
using PG.LanguageSystem;
using Synovik;
using Synovik.Meta.Data;
using Synovik.Meta.SaveSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartupTests : GameTest
    {
        [Fact]
        public void StartTheGame()
        {
            GameScenes.Register();
            GameScenes.BuildLoader();
            // One frame finishes initialisation, but the UI scene is not loaded yet.
            UnityHost.Frame();
            Assert.True(Initializator.Instance.IsInitialized);
            Assert.True(GameScenes.UI == null);

            // One simulated second lets loading finish, fill the slider and show the main screen.
            UnityHost.Run(1f);

            Assert.NotNull(GameScenes.UI);
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);
            Assert.True(GameScenes.MainScreen.gameObject.activeSelf);
            Assert.Equal(1f, GameScenes.LoadingSlider.value);
            Assert.False(GameScenes.LoadingScreen.activeSelf);
            Assert.Same(GameScenes.DefaultSkin, ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CurrentSkin.Data);
            Assert.Empty(Debug.LoggedErrors);
        }

        [Fact]
        public void SaveAndLoadProgress()
        {
            StartGame();
            var player = ManagerSingleton<PlayerDataManager>.Instance;
            player.Gold = 700;
            player.Diamonds = 30;
            // Hunter costs 500 gold and the Magnet 100, so 700 − 500 − 100 leaves the 100 checked
            // after reloading.
            GameScenes.HunterSkin.Buy();
            GameScenes.HunterSkin.Equipment.Equip();
            GameScenes.Magnet.Buy();
            ManagerSingleton<StatisticsDataManager>.Instance.CoinsCollected += 12;
            (Stats.BoostersFound, Stats.BoostersActivated, Stats.AdsWatched, Stats.DiamondsEarned) = (1, 2, 3, 4);
            ManagerSingleton<SettingsManager>.Instance.MusicVolume = 0.25f;
            ManagerSingleton<SettingsManager>.Instance.CurrentLanguage = LanguageEnum.Russian;
            UnityHost.Quit();

            NewProcess();
            StartGame();

            player = ManagerSingleton<PlayerDataManager>.Instance;
            Assert.Equal(100, player.Gold);
            Assert.Equal(30, player.Diamonds);
            Assert.Same(GameScenes.HunterSkin, player.EquipmentData.CurrentSkin.Data);
            Assert.Equal(1, player.BoosterData.BoosterCount(GameScenes.Magnet));
            var coinsTask = ManagerSingleton<TasksDataManager>.Instance.AvailableAchievements
                .First(a => a.AchievementData.TaskClass == Synovik.Meta.Tasks.TaskInfo.TaskType.CoinsCollected);
            // Collected coins are restored as the progress of the coins achievement.
            Assert.Equal(12, coinsTask.TaskProgress);
            Assert.Equal((1, 2, 3, 4), (Stats.BoostersFound, Stats.BoostersActivated, Stats.AdsWatched, Stats.DiamondsEarned));
            Assert.Equal(0.25f, ManagerSingleton<SettingsManager>.Instance.MusicVolume);
            Assert.Equal(LanguageEnum.Russian, LanguageManager.CurrentLanguage);
            // The skin name comes back in the saved language, so localisation is applied during
            // the start itself.
            Assert.Equal("Охотник", GameScenes.HunterSkin.Name);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissingOrUnreadableSaveStartsANewPlayer(bool corrupt)
        {
            // Plain text at the save path cannot be read as a save.
            if (corrupt) File.WriteAllText(SaveManager.BinarySavePath, "not a save");

            StartGame();

            Assert.Equal(0, ManagerSingleton<PlayerDataManager>.Instance.Gold);
            Assert.False(ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed);
            // The load-failure message appears only for the unreadable file, not for a missing
            // one.
            Assert.Equal(corrupt, Debug.Logged.Any(m => m.Contains("Load failed")));
            Assert.Same(GameScenes.MainScreen, GameScenes.UI.CurrentScreen);

            // After a fresh start the next quit writes a usable save, so 321 survives the restart.
            ManagerSingleton<PlayerDataManager>.Instance.Gold = 321;
            UnityHost.Quit();
            NewProcess();
            StartGame();
            Assert.Equal(321, ManagerSingleton<PlayerDataManager>.Instance.Gold);
        }
    }
}
