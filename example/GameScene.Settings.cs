// The host's part of the "ProdGame" scene: settings and language screens, the menu's panels core with its events,
// the currency and record panels, the UI's audio.
using System;
using System.Collections.Generic;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Props;
using Synovik.UI;
using Synovik.UI.UICore;
using Synovik.UI.UILogic.Subcore2;
using TMPro;
using UIC;
using UILogic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScenes
    {
        /// <summary>
        /// Menu screens. Hub and Event belong to the separate PanelsUI core, not to the main screen
        /// list.
        /// </summary>
        public static UIScreen SettingsScreen, LanguageScreen, HubScreen, EventScreen;
        public static ScreenGroupElement TopBar;
        public static UICore PanelsUI;
        public static Button SettingsButton, SettingsBackButton, LanguageButton, RussianButton, EnglishButton,
            LanguageBackButton, HomeButton, PrivacyButton, EventButton, EventHideButton, EventBackButton, EventCloseButton;
        public static Slider MusicSlider, SoundSlider, QualitySlider;
        public static TextMeshProUGUI VersionText, SettingsHeader, LanguageTitle, GoldText, TopDiamondsText, RecordText;
        public static GameObject RussianIndicator, EnglishIndicator, WinterEvent, HiddenEvents;
        public static Animator SettingsAnimator;
        public static AudioSource ClickSource, MusicSource;
        /// <summary>
        /// A medkit pick-up built at the end of BuildSettingsScreens.
        /// </summary>
        public static PickUpBooster HealthPickup;

        /// <summary>
        /// Widgets and controllers are made per screen, and every extension is registered at the
        /// end. Main screen extensions are spread over two calls.
        /// </summary>
        static partial void BuildSettingsScreens(GameObject ui)
        {
            SettingsScreen = Screen(ui, "Settings");
            LanguageScreen = Screen(ui, "Language");

            // Main screen: its way to the settings, the record, the winter event's offer.
            SettingsButton = Widget<Button>(MainScreen, "SettingsButton");
            // Transition returns the extension, which is registered with the main screen at the
            // end.
            var toSettings = Transition(SettingsButton, SettingsScreen);
            RecordText = Widget<TextMeshProUGUI>(MainScreen, "Record");
            var record = RecordText.gameObject.AddComponent<UIRecordPanel>().Set("_record", RecordText);
            // HiddenEvents hangs off the UI root, not the main screen. The winter event receives
            // it as _randomParent.
            HiddenEvents = Go("HiddenEvents", ui);
            WinterEvent = Go("WinterEvent", MainScreen.gameObject);
            var winter = WinterEvent.AddComponent<UIWinterEvent>().Set("_winterEvent", WinterEvent).Set("_randomParent", HiddenEvents.transform);

            // Settings: version, privacy policy, volumes, quality, the way to the language screen and back.
            SettingsAnimator = SettingsScreen.gameObject.AddComponent<Animator>();
            // Showing and hiding the settings screen animates over 0.25 s.
            SettingsScreen.Set("_animSupport", SettingsScreen.gameObject.AddComponent<UIScreenAnimSupport>()
                .Set("_screen", SettingsScreen.gameObject).Set("_anim", SettingsAnimator).Set("_animTime", 0.25f).Set("_hideAnim", true));
            SettingsHeader = Widget<TextMeshProUGUI>(SettingsScreen, "Header");
            SettingsHeader.gameObject.AddComponent<UIHeaderSetter>().Set("_text", SettingsHeader).Set("_data", Text("Settings", "Настройки"));
            VersionText = Widget<TextMeshProUGUI>(SettingsScreen, "Version");
            PrivacyButton = Widget<Button>(SettingsScreen, "PrivacyPolicy");
            var settings = SettingsScreen.gameObject.AddComponent<UISettingsScreen>().Set("_gameVersion", VersionText)
                .Set("_gameVersionLang", Text("Version ", "Версия ")).Set("_privacyPolicy", PrivacyButton);
            MusicSlider = Widget<Slider>(SettingsScreen, "Music");
            SoundSlider = Widget<Slider>(SettingsScreen, "Sound");
            var volume = SettingsScreen.gameObject.AddComponent<UIVolumeControl>().Set("_musicSlider", MusicSlider).Set("_fxSoundSlider", SoundSlider);
            QualitySlider = Widget<Slider>(SettingsScreen, "Quality");
            // With wholeNumbers set and the default minimum of 0, the slider takes only 0, 1 or 2.
            QualitySlider.maxValue = 2;
            QualitySlider.wholeNumbers = true;
            QualitySlider.gameObject.AddComponent<UIQualitySettings>().Set("_slider", QualitySlider);
            LanguageButton = Widget<Button>(SettingsScreen, "LanguageButton");
            var toLanguage = Transition(LanguageButton, LanguageScreen);
            SettingsBackButton = Widget<Button>(SettingsScreen, "Back");
            // Back returns to the screen that opened settings, without naming a fixed target.
            var settingsBack = SettingsBackButton.gameObject.AddComponent<UIPrevScreenTransition>().Set("_button", SettingsBackButton);

            // Language: the two languages with their indicators, the title, back and home.
            RussianButton = Widget<Button>(LanguageScreen, "Russian");
            EnglishButton = Widget<Button>(LanguageScreen, "English");
            RussianIndicator = Go("RussianIndicator", RussianButton.gameObject);
            EnglishIndicator = Go("EnglishIndicator", EnglishButton.gameObject);
            // Each language button has a child indicator, and both indicators are passed to the
            // same setup component.
            var language = LanguageScreen.gameObject.AddComponent<UILanguageSetup>().Set("_russian", RussianButton)
                .Set("_english", EnglishButton).Set("_russianIndicator", RussianIndicator).Set("_englishIndicator", EnglishIndicator);
            LanguageTitle = Widget<TextMeshProUGUI>(LanguageScreen, "Title");
            var title = LanguageScreen.gameObject.AddComponent<UITitleSetter>().Set("_title", LanguageTitle).Set("_text", Text("Language", "Язык"));
            LanguageBackButton = Widget<Button>(LanguageScreen, "Back");
            var languageBack = LanguageBackButton.gameObject.AddComponent<UIPrevScreenTransition>().Set("_button", LanguageBackButton);
            HomeButton = Widget<Button>(LanguageScreen, "Home");
            // Home resets the screen stack instead of stepping back once.
            var home = HomeButton.gameObject.AddComponent<UIResetStackTransition>().Set("_button", HomeButton);

            // The top bar with gold and diamonds, over the menu's screens only.
            TopBar = Screen<ScreenGroupElement>(ui, "TopBar").Set("_dependentElements", new[] { MainScreen, SettingsScreen, LanguageScreen });
            GoldText = Widget<TextMeshProUGUI>(TopBar, "Gold");
            TopDiamondsText = Widget<TextMeshProUGUI>(TopBar, "Diamonds");
            // The panel writes gold to "Coins" and diamonds to "Diamonds", shortening the numbers.
            Extensions(TopBar, TopBar.gameObject.AddComponent<UICurrencyPanel>().Set("Coins", GoldText)
                .Set("Diamonds", TopDiamondsText).Set("_shorten", true));

            // The menu's panels: a core of their own, the thematic event shown over the hub.
            var panels = Go("Panels", ui);
            // A second UICore, separate from UI, so the hub and the event switch without touching
            // the main screen stack.
            PanelsUI = panels.AddComponent<UICore>();
            var panelScreens = new List<UIScreen>();
            // Screen adds each panel screen to panelScreens. Both screens must exist before
            // PanelsUI's screen array is filled from that list.
            HubScreen = Screen(panels, "Hub", panelScreens);
            EventScreen = Screen(panels, "Event", panelScreens);
            Extensions(HubScreen, HubScreen.gameObject.AddComponent<UIThemathicEvent>());
            EventCloseButton = Widget<Button>(EventScreen, "Close");
            // Closing the event returns its panel to the hub and shows the main screen, which the full-screen event hid.
            Extensions(EventScreen, EventCloseButton.gameObject.AddComponent<UIPrevScreenTransition>().Set("_button", EventCloseButton),
                Transition(EventCloseButton, MainScreen),
                EventScreen.gameObject.AddComponent<UICoreScreenDependentHider>().Set("_parentCore", UI)
                    .Set("_interceptableScreen", Screens.IndexOf(PlayScreen)).Set("_interceptableScreen1", Screens.IndexOf(SettingsScreen))
                    .Set("_defaultScreen", 0));
            // PanelsUI starts on the hub and has no group elements.
            PanelsUI.Set("_screens", panelScreens.ToArray()).Set("_defaultScreen", HubScreen).Set("_groupElements", new ScreenGroupElement[0]);
            EventButton = Widget<Button>(MainScreen, "Event");
            EventHideButton = Widget<Button>(MainScreen, "EventFullScreen");
            EventBackButton = Widget<Button>(MainScreen, "EventBack");
            // The three main screen buttons open EventScreen through PanelsUI and differ only in
            // transition type: Nothing, Hide, Back.
            var toEvent = new List<ScreenLogicExtension>();
            foreach (var (button, kind) in new[] { (EventButton, UISubCoreTransition.TransitionType.Nothing),
                         (EventHideButton, UISubCoreTransition.TransitionType.Hide), (EventBackButton, UISubCoreTransition.TransitionType.Back) })
            {
                toEvent.Add(button.gameObject.AddComponent<UISubCoreTransition>().Set("_subCore", PanelsUI)
                    .Set("_transition", new UITransitionEntry(button).Set("_destination", EventScreen)).Set("_transitionType", kind));
            }

            // The UI's audio: button clicks at the sound volume, background music at the music volume, started as the main
            // screen shows.
            ClickSource = Go("UIAudio", ui).AddComponent<AudioSource>();
            // UIButtonAudioEntry is non-public and nested. Array.CreateInstance builds a one-slot
            // array of that exact type for the _entrys field, and Activator.CreateInstance(…,
            // true) allows a non-public constructor.
            var entryType = typeof(UIAudioController).GetNestedType("UIButtonAudioEntry", System.Reflection.BindingFlags.NonPublic);
            var entries = Array.CreateInstance(entryType, 1);
            entries.SetValue(Activator.CreateInstance(entryType, true).Set("_buttons", new[] { SettingsButton, LanguageButton, RussianButton, EnglishButton })
                .Set("_clip", AudioClip.Create("Click", 4410, 1, 44100, false)), 0);
            ClickSource.gameObject.AddComponent<UIAudioController>().Set("_source", ClickSource).Set("_entrys", entries);
            MusicSource = Go("Music", ui).AddComponent<AudioSource>();
            // 441000 samples at 44100 Hz make a 10 s theme.
            var music = MusicSource.gameObject.AddComponent<UIBackgroundAudioController>().Set("_source", MusicSource)
                .Set("_clips", new[] { AudioClip.Create("Theme", 441000, 1, 44100, false) });
            // Play runs every time the main screen shows, not only the first time.
            MainScreen.OnShow.AddListener(music.Play);

            // A medkit that the world can hand out: one life more, beyond the lives the run starts with.
            var medkit = UnityHost.Prefab("Medkit");
            // A one-time boost that adds 1 life.
            var health = ScriptableObject.CreateInstance<HealthBoost>().Set("ID", 10).Set("_name", Text("Medkit", "Аптечка"))
                .Set("_description", Text("One more life", "Ещё одна жизнь")).Set("durationType", Booster.DurationType.OneTime).Set("amount", 1);
            // Unlike PickUp, this one reads the SphereCollider the prefab already has, which is
            // null if there is none. It also rotates the prefab root instead of a "Visual" child.
            HealthPickup = medkit.AddComponent<PickUpBooster>().Set("attachedCollider", medkit.GetComponent<SphereCollider>())
                .Set("booster", health).Set("rotationObject", medkit.transform);

            // Registration comes last, after every controller on these screens has been
            // configured.
            Extensions(MainScreen, toSettings, record, winter);
            Extensions(MainScreen, toEvent.ToArray());
            Extensions(SettingsScreen, settings, volume, toLanguage, settingsBack);
            Extensions(LanguageScreen, language, title, languageBack, home);
        }
    }
}
