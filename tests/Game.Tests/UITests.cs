/*
 * Covers settings, the screen stack, the in-run and top panels and smaller UI components, mostly
 * by invoking button onClick handlers directly and checking the current screen, panel, animator
 * state and texts. UI holds the main screen stack and PanelsUI a separate one for the hub and
 * event panels, which changes as main screens change. Some components are built by hand with Go,
 * given fields by name with Set, and started with Init against MainScreen.
 */
using System.Linq;
using PG.LanguageSystem;
using Synovik.Meta.Data;
using UILogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.GameScenes;

namespace Game.Tests
{
    public class UISettingsTests : GameTest
    {
        [Fact]
        public void Settings()
        {
            StartGame();
            SettingsButton.onClick.Invoke();
            Assert.Same(SettingsScreen, UI.CurrentScreen);
            Assert.Equal(("Settings", "Version 1.0"), (SettingsHeader.text, VersionText.text));
            PrivacyButton.onClick.Invoke();
            // The opened link is checked through the host's record of the last opened URL.
            Assert.Equal("https://www.freeprivacypolicy.com/privacy/view/POLICY_ID", Application.lastOpenedURL);

            MusicSlider.value = 0.4f;
            SoundSlider.value = 0.3f;
            QualitySlider.value = 2;
            // Slider changes reach the audio sources and the quality level at once.
            Assert.Equal((0.4f, 0.3f, 2), (MusicSource.volume, ClickSource.volume, QualitySettings.GetQualityLevel()));
            Assert.Equal("Theme", MusicSource.PlayedClips.Single().name);

            LanguageButton.onClick.Invoke();
            Assert.Equal("Language", LanguageTitle.text);
            RussianButton.onClick.Invoke();
            // Switching language relabels existing texts and item names immediately, without a
            // restart.
            Assert.Equal(("Версия 1.0", "Бегун"), (VersionText.text, DefaultSkin.Name));
            Assert.True(RussianIndicator.activeSelf && !EnglishIndicator.activeSelf);
            Assert.Equal(3, ClickSource.PlayedClips.Count);
            // Half a second lets the language screen finish its transition before going back.
            UnityHost.Run(0.5f);
            LanguageBackButton.onClick.Invoke();
            Assert.Equal("Настройки", SettingsHeader.text);

            UnityHost.Quit();
            NewProcess();
            StartGame();
            SettingsButton.onClick.Invoke();
            LanguageButton.onClick.Invoke();
            Assert.Equal(LanguageEnum.Russian, ManagerSingleton<SettingsManager>.Instance.CurrentLanguage);
            // Language and both volumes are restored after a restart, and the sliders show the
            // saved volumes.
            Assert.Equal(("Версия 1.0", "Язык", 0.4f, 0.3f), (VersionText.text, LanguageTitle.text, MusicSlider.value, SoundSlider.value));
            Assert.Equal((0.4f, 0.3f), (MusicSource.volume, ClickSource.volume));
            Assert.Empty(Debug.LoggedErrors);
        }
    }

    public class UIScreensTests : GameTest
    {
        [Fact]
        public void ScreensShowAndHide()
        {
            StartGame();
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.True(TopBar.gameObject.activeSelf);
            // The panel stack starts on the event panel.
            Assert.Same(EventScreen, PanelsUI.CurrentScreen);

            SettingsButton.onClick.Invoke();
            Assert.Same(HubScreen, PanelsUI.CurrentScreen);
            Assert.Equal("Show", SettingsAnimator.LastPlayed);
            LanguageButton.onClick.Invoke();
            // Going to the language screen keeps settings active while its Hide animation plays.
            Assert.True(SettingsScreen.gameObject.activeSelf && LanguageScreen.gameObject.activeSelf);
            Assert.Equal("Hide", SettingsAnimator.LastPlayed);
            UnityHost.Run(0.3f);
            // After 0.3 s the hidden settings screen is deactivated, while the top bar stays.
            Assert.False(SettingsScreen.gameObject.activeSelf);
            Assert.True(TopBar.gameObject.activeSelf);

            LanguageBackButton.onClick.Invoke();
            Assert.Same(SettingsScreen, UI.CurrentScreen);
            LanguageButton.onClick.Invoke();
            // Home returns to the main screen straight from the language screen and deactivates
            // it.
            HomeButton.onClick.Invoke();
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.False(LanguageScreen.gameObject.activeSelf);

            ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed = true;
            StartButton.onClick.Invoke();
            Assert.Same(PlayScreen, UI.CurrentScreen);
            // The top bar is hidden during a run.
            Assert.False(TopBar.gameObject.activeSelf);
            Assert.Empty(Debug.LoggedErrors);
        }
    }

    public class UIPanelsTests : GameTest
    {
        [Fact]
        public void Panels()
        {
            StartRun();
            foreach (var pickup in new Component[] { CoinPrefab, DiamondPrefab, HealthPickup })
            {
                // The pickups are held as Component, so each is cast to PoolableObject to spawn
                // it.
                Touch(((PG.ObjectPooling.PoolableObject)pickup).Spawn(Runner.transform.position));
            }
            UnityHost.Frame();
            // One coin and one diamond were picked up, and the rating label shows the run's score.
            Assert.Equal(("1", "1", Synovik.Core.GameManager.GameStatistics.Score.ToString()), (CoinsText.text, DiamondsText.text, RatingText.text));
            var hearts = PlayScreen.GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("HP")).Select(i => i.sprite).ToList();
            Assert.Equal(4, hearts.Count);
            Assert.Single(hearts.Distinct());

            PauseButton.onClick.Invoke();
            ExitButton.onClick.Invoke();
            var player = ManagerSingleton<PlayerDataManager>.Instance;
            // Exiting the run raises the rating, shown as the record in the top bar.
            Assert.True(player.Rating > 0);
            Assert.Equal((player.Rating.ToString(), player.Gold.ToString(), "1"), (RecordText.text, GoldText.text, TopDiamondsText.text));
            player.Gold = 1250;
            player.Diamonds = 15000;
            // Top-bar amounts are shortened: 1250 shows as 1.2K and 15000 as 15K.
            Assert.Equal(("1.2K", "15K"), (GoldText.text, TopDiamondsText.text));
            player.Gold = 2000000;
            Assert.Equal("2M", GoldText.text);
        }
    }

    public class UIRulesTests : GameTest
    {
        [Theory]
        [InlineData(1000, "1K")]
        [InlineData(9999, "9.9K")]
        [InlineData(1000000, "1M")]
        public void Shorten_Boundaries(int amount, string shortened)
        {
            // 9999 shows as 9.9K, not 10K, so the shortened value is cut after one decimal rather
            // than rounded.
            Assert.Equal(shortened, UICurrencyPanel.Shorten(amount, true));
            // Without shortening the plain number is shown.
            Assert.Equal(amount.ToString(), UICurrencyPanel.Shorten(amount, false));
        }

        [Fact]
        public void Back_AtTheBottomOfTheStack_StaysOnTheDefaultScreen()
        {
            StartGame();
            int shown = 0;
            // Counts every screen shown, so Back at the bottom of the stack must fire no event.
            UI.OnShowScreen.AddListener(_ => shown++);
            UI.Back();
            Assert.Same(MainScreen, UI.CurrentScreen);
            Assert.True(MainScreen.gameObject.activeSelf && TopBar.gameObject.activeSelf);
            Assert.Equal(0, shown);
        }

        [Fact]
        public void ShowScreen_OfTheCurrentScreen_IsIgnored()
        {
            StartGame();
            SettingsButton.onClick.Invoke();
            // Showing the current screen again plays no second animator state.
            UI.ShowScreen(SettingsScreen);
            Assert.Single(SettingsAnimator.PlayedStates);
            SettingsBackButton.onClick.Invoke();
            Assert.Same(MainScreen, UI.CurrentScreen);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        [InlineData(2, false)]
        public void UISubCoreTransition_Kinds(int kind, bool mainStays)
        {
            StartGame();
            // Closing the event panel first moves PanelsUI to the hub, so opening the event panel
            // again is a real transition.
            EventCloseButton.onClick.Invoke();
            Assert.Same(HubScreen, PanelsUI.CurrentScreen);
            UI.ShowScreen(ShopScreen);
            UI.ShowScreen(MainScreen);
            // Kind 0 opens the event panel over the main screen and keeps it and the top bar;
            // kinds 1 and 2 hide both.
            new[] { EventButton, EventHideButton, EventBackButton }[kind].onClick.Invoke();
            Assert.Same(EventScreen, PanelsUI.CurrentScreen);
            Assert.Equal((mainStays, mainStays), (MainScreen.gameObject.activeSelf, TopBar.gameObject.activeSelf));
            EventCloseButton.onClick.Invoke();
            // In every kind, closing the panel brings back the main screen and the top bar.
            Assert.True(MainScreen.Active && UI.CurrentScreen == MainScreen && TopBar.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(true, "Hub")]
        [InlineData(false, "Event")]
        public void UICoreScreenDependentHider_OnlyTheInterceptedScreensCloseThePanel(bool tutorialPassed, string panel)
        {
            StartGame();
            ManagerSingleton<PlayerDataManager>.Instance.TutorialPassed = tutorialPassed;
            StartButton.onClick.Invoke();
            Assert.Same(tutorialPassed ? PlayScreen : TutorialScreen, UI.CurrentScreen);
            Assert.Equal(panel, PanelsUI.CurrentScreen.name);
        }

        [Fact]
        public void UIThemathicEvent_ShownOnce_AlsoAfterANewStart()
        {
            StartGame();
            EventCloseButton.onClick.Invoke();
            // The closed event stays closed through a save, so after a restart the hub is shown
            // again.
            UnityHost.Run(1f);
            Assert.Same(HubScreen, PanelsUI.CurrentScreen);
            UnityHost.Quit();
            NewProcess();
            StartGame();
            Assert.Same(HubScreen, PanelsUI.CurrentScreen);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UIWinterEvent_HiddenOnceBought(bool boughtBeforeThisStart)
        {
            if (boughtBeforeThisStart)
            {
                StartGame();
                ManagerSingleton<UIDataManager>.Instance.WinterEventBought = true;
                UnityHost.Quit();
                NewProcess();
            }
            StartGame();
            if (!boughtBeforeThisStart)
            {
                Assert.Same(MainScreen.transform, WinterEvent.transform.parent);
                // Setting the flag while the game runs moves the offer at once, as starting with
                // it already set does.
                ManagerSingleton<UIDataManager>.Instance.WinterEventBought = true;
            }
            // A bought offer is parked under HiddenEvents and scaled to zero.
            Assert.Same(HiddenEvents.transform, WinterEvent.transform.parent);
            Assert.Equal(Vector3.zero, WinterEvent.transform.localScale);

            // An offer with a controller of its own and no parent to hide in goes three levels up.
            var root = Go("Root", UI.gameObject);
            var offer = Go("Offer", Go("Panel", Go("Group", root)));
            // The controller sits beside the offer under Panel and points at it; with no
            // HiddenEvents parent it moves the offer up from Panel past Group to Root.
            Go("Controller", offer.transform.parent.gameObject).AddComponent<UIWinterEvent>().Set("_winterEvent", offer).Init(MainScreen);
            Assert.Same(root.transform, offer.transform.parent);
        }

        [Fact]
        public void IpadFitter_CustomRectOnATabletShapedScreen()
        {
            StartGame();
            // 768 × 1024 gives the 3:4 shape of a tablet screen.
            UI.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(768, 1024);
            var rect = Go("Fitted", MainScreen.gameObject).AddComponent<RectTransform>();
            // The entry type is private and nested, so one entry is built through reflection and
            // placed in an array of length one.
            var entryType = typeof(UIC.IpadFitter).GetNestedType("ContentFitEntry", System.Reflection.BindingFlags.NonPublic);
            var entries = System.Array.CreateInstance(entryType, 1);
            entries.SetValue(System.Activator.CreateInstance(entryType).Set("_customRect", true).Set("_rectX", 10f).Set("_rectY", 20f)
                .Set("_rectWidth", 300f).Set("_rectHeight", 400f), 0);
            rect.gameObject.AddComponent<UIC.IpadFitter>().Set("_entrys", entries).Init(MainScreen);
            // A custom-rect entry sets position and size directly from its four values.
            Assert.Equal((new Vector3(10, 20, 0), new Vector2(300, 400)), (rect.localPosition, rect.sizeDelta));
        }

        [Fact]
        public void UIPlaymodeBoosterPanel_ReusedContainersShowTheirNewBooster()
        {
            StartRun();
            // Reversing the list then pausing and continuing rebuilds the panel with its existing
            // containers, which must now show the reversed order's avatars.
            Shop.AvailableBoosters.Reverse();
            PauseButton.onClick.Invoke();
            ContinueButton.onClick.Invoke();
            var avatars = BoosterPanel.GetComponentsInChildren<Synovik.UI.UILogic.UIBoosterCotainer>().Select(c => c.GetComponentInChildren<Image>().sprite);
            Assert.Equal(Shop.AvailableBoosters.Select(b => b.Avatar), avatars);
        }
    }
}
