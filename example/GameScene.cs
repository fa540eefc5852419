// The host's part of the "ProdGame" scene: the run, its runner and world, the shop and the screens a run passes through.
using System.Collections.Generic;
using Synovik.Audio;
using Synovik.Core;
using Synovik.Core.Camera;
using Synovik.Core.Character;
using Synovik.Core.Character.Weapons;
using Synovik.Core.World;
using Synovik.Meta;
using Synovik.Meta.Economics;
using Synovik.UI.UILogic;
using TMPro;
using UIC;
using UILogic;
using UILogic.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScenes
    {
        /// <summary>
        /// Builds the whole scene under one root, in an order its parts depend on. Shop and the
        /// other managers come first, then the runner, then BuildUI, which sets UI and MainScreen.
        /// The builders that read those run next, and only then are the collected Screens and
        /// GroupElements copied into the UICore.
        /// </summary>
        public static void BuildGame()
        {
            var root = Root("Game");
            // The audio source is kept in SoundSource and is also handed to the AudioManager.
            SoundSource = Go("Source", root).AddComponent<AudioSource>();
            Go("AudioManager", root).AddComponent<AudioManager>().Set("_source", SoundSource);
            Go("TouchDetector", root).AddComponent<TouchDetector>();
            // The shop gets copies of the Equipment and Boosters lists and an empty
            // diamondsForGold list that BuildShop replaces. Its DailyRewards gets a
            // dailyPrizeAmount of 3, which sets how many prize parts BuildDailyRewards makes.
            Shop = Go("Shop", root).AddComponent<Shop>()
                .Set("availableEquipment", new List<Synovik.Meta.Equipment.EquipmentInfo>(Equipment))
                .Set("lottery", new Lottery()).Set("adReward", new AdReward()).Set("diamondsForGold", new List<DiamondsForGold>())
                .Set("availableBoosters", new List<Synovik.Core.Character.Boosters.Booster>(Boosters))
                .Set("dailyRewards", new DailyRewards().Set("dailyPrizeAmount", 3));
            GameManager = Go("GameManager", root).AddComponent<GameManager>()
                .Set("runDelay", 0.5f).Set("deathScreenDelay", 1f).Set("restartGameBaseCost", 5)
                .Set("restartGameCostMultiplier", 2).Set("adRestartCounter", 3).Set("accelerationDuration", 120f)
                .Set("ratingCoefficients", new RatingCoefficients().Set("zombiePrice", 10).Set("obstaclePrice", 5)
                    .Set("coinPrice", 1).Set("distancePrice", 1))
                .Set("speedCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            // Layer fields take a mask, not an index: 1 << n sets only bit n, so a layer index of
            // 3 becomes the mask 8. Every layer mask in this file is built with the same cast.
            WorldGenerator = Go("World", root).AddComponent<WorldGenerator>().Set("maxRemovalDistance", 60)
                .Set("startingChunk", StartChunk).Set("tutorialChunk", TutorialChunk).Set("levelLayer", (LayerMask)(1 << LevelLayer))
                .Set("trackBlockerPrefab", TrackBlockerPrefab).Set("coinPrefab", CoinPrefab).Set("diamondPrefab", DiamondPrefab).Set("diamondProbability", 0.05f)
                .Set("coinDistance", 2f).Set("coinRotateSpeed", 90f);
            BuildRunner(root);
            BuildUI(root);
            BuildRunExtras(root);
            // BuildMetaScreens reads MainScreen and appends to Screens, so it must follow BuildUI
            // and come before the copy into the UICore.
            BuildMetaScreens(UI.gameObject);
            BuildSettingsScreens(UI.gameObject);
            BuildRewardScreens(UI.gameObject);
            // Screens and GroupElements are copied into arrays only here, after every builder has
            // added to them. A screen made after this line would not be in the core's arrays.
            UI.Set("_screens", Screens.ToArray()).Set("_defaultScreen", MainScreen).Set("_groupElements", GroupElements.ToArray());
            // The root is activated last. If it was inactive, Unity holds back Awake and OnEnable
            // of the components added under it until this call, by which time every field has been
            // set.
            root.SetActive(true);
        }

        /// Scene parts of the boosters, weapons, tutorial and turns; of the shop's screens; of settings and panels; of the
        /// reward screens (free rewards, wheel, chests, tasks, achievements, events).
        static partial void BuildRunExtras(GameObject root);
        static partial void BuildMetaScreens(GameObject ui);
        static partial void BuildSettingsScreens(GameObject ui);
        static partial void BuildRewardScreens(GameObject ui);

        /// <summary>
        /// Makes the runner object and each component it needs, then wires them into
        /// RunnerCharacter in one chain. Runner is assigned before the chain because the
        /// sub-components take it as their baseCharacter or baseRunner.
        /// </summary>
        private static void BuildRunner(GameObject root)
        {
            // The runner starts at (0, 0.05, 1) on PlayerLayer.
            var go = Go("Runner", root, new Vector3(0, 0.05f, 1), PlayerLayer);
            var controller = go.AddComponent<CharacterController>();
            var capsule = go.AddComponent<CapsuleCollider>();
            go.AddComponent<Rigidbody>();
            Runner = go.AddComponent<RunnerCharacter>();
            // The camera object gets a Camera and a CameraController whose target is the runner's
            // transform, with the two offsets given.
            var camera = Go("Main Camera", root).AddComponent<UnityEngine.Camera>().gameObject.AddComponent<CameraController>()
                .Set("target", go.transform).Set("defaultOffset", new Vector3(0, 4, -6)).Set("frontOffset", new Vector3(0, 2, 4));
            // Skins and weapons are made as children of the runner, and only the gun gets a bullet
            // count, 10.
            var skins = new List<Skin> { MakeSkin(go, DefaultSkin), MakeSkin(go, HunterSkin) };
            var weapons = new List<Weapon>
            {
                Go("Bat", go).AddComponent<BaseballBat>().Set("equipmentData", Bat),
                Go("Axe", go).AddComponent<Axe>().Set("equipmentData", Axe),
                Go("Gun", go).AddComponent<RangeWeapon>().Set("equipmentData", Gun).Set("defaultNumberOfBullets", 10),
            };
            // The magnet effect starts inactive and is handed to the coin magnet below.
            var magnetEffect = Go("MagnetEffect", go);
            magnetEffect.SetActive(false);
            Runner.Set("characterController", controller).Set("attachedCollider", capsule)
                .Set("characterPlayerController", go.AddComponent<CharacterPlayerController>().Set("baseCharacter", Runner))
                .Set("runnerAnimationController", go.AddComponent<RunnerAnimationController>().Set("baseCharacter", Runner))
                .Set("weaponAimer", go.AddComponent<WeaponAimer>().Set("baseRunner", Runner).Set("maxHitDistance", 30f))
                .Set("coinMagnet", go.AddComponent<RunnerCoinMagnet>().Set("baseCharacter", Runner)
                    .Set("coinLayer", (LayerMask)(1 << CoinLayer)).Set("magnetEffect", magnetEffect))
                .Set("runnerEffects", go.AddComponent<RunnerEffects>().Set("baseCharacter", Runner)
                    .Set("hitEffect", Go("Hit", go).AddComponent<ParticleSystem>()).Set("dustEffect", Go("Dust", go).AddComponent<ParticleSystem>())
                    .Set("shieldEffect", Go("Shield", go)).Set("coinEffect", Go("CoinShine", go).AddComponent<ParticleSystem>())
                    .Set("coinEffectDuration", 0.2f))
                .Set("attachedCameraController", camera).Set("weapons", weapons).Set("skins", skins)
                .Set("defaultNumberOfLives", 3).Set("runningDelay", 0.2f).Set("runningSpeed", 10f)
                .Set("additionalRunningSpeed", 5f).Set("horizontalSpeed", 15f).Set("slidingDuration", 0.8f)
                .Set("slideDuringJumpAdditionSpeed", -10f).Set("afterSwipeDuration", 0.3f).Set("jumpHeight", 2f)
                .Set("jumpDuration", 0.5f).Set("jumpUpCurve", Flat()).Set("jumpDownDuration", 0.4f).Set("jumpDownCurve", Flat())
                .Set("afterSwipeHitMaxHeightCurve", Flat()).Set("afterSwipeHitHeighttCurve", Flat())
                .Set("invicibilityDuration", 2f).Set("playerMaterials", new List<Material>()).Set("blinkPropertyName", "_Blink")
                .Set("blinkingDuration", 0.1f).Set("blinkingTimeout", 0.1f)
                .Set("enviormentLayer", (LayerMask)(1 << EnvironmentLayer)).Set("enviormentTriggerLayer", (LayerMask)(1 << EnvironmentTriggerLayer))
                .Set("obstacleLayerMask", (LayerMask)(1 << ObstacleLayer)).Set("groundLayerMask", (LayerMask)(1 << LevelLayer))
                .Set("blockSideMoveOnEnviorment", true).Set("enviormentLayerMask", (LayerMask)(1 << EnvironmentLayer));
        }

        /// <summary>
        /// Makes a child named after the equipment info. The child holds the skin's animator, step
        /// sounds with one clip, one material, and the Hand and Back bone objects.
        /// </summary>
        private static Skin MakeSkin(GameObject runner, Synovik.Meta.Equipment.EquipmentInfo info)
        {
            var go = Go(info.name, runner);
            var sounds = ScriptableObject.CreateInstance<SkinSounds>().Set("_stepSounds", new[] { new AudioClip() });
            return go.AddComponent<Skin>().Set("skinData", info).Set("skinAnimator", go.AddComponent<Animator>())
                .Set("skinSounds", sounds).Set("skinMaterials", new List<Material> { new Material((Shader)null) })
                .Set("handBone", Go("Hand", go).transform).Set("backBone", Go("Back", go).transform);
        }

        /// <summary>
        /// Both keys have value 1 and zero tangents, so the curve evaluates to 1 everywhere from 0
        /// to 1. All four jump curves of the runner use it.
        /// </summary>
        private static AnimationCurve Flat() => new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));

        /// <summary>
        /// Creates the main UICore with the run's screens, plus two smaller UICores for the results
        /// and the defeat box, and wires the widgets and logic of each screen.
        /// </summary>
        private static void BuildUI(GameObject root)
        {
            var ui = Go("UI", root);
            UI = ui.AddComponent<UICore>();
            // Screens and GroupElements are static and outlive a build, so they are emptied first;
            // otherwise screens of an earlier BuildGame call would be copied into this core too.
            Screens.Clear();
            GroupElements.Clear();
            MainScreen = Screen(ui, "Main");
            TutorialScreen = Screen(ui, "Tutorial");
            PlayScreen = Screen(ui, "PlayMode");
            PauseScreen = Screen(ui, "Pause");
            // The run's results show over the main screen, in a core of their own that the run's screens do not reset.
            var rewardsUI = Go("RewardsUI", root);
            RewardsUI = rewardsUI.AddComponent<UICore>();
            // The None screen is added to a throwaway list, which keeps it out of Screens, and it
            // then becomes the first entry of rewardScreens. Reward and HighScore follow at
            // indices 1 and 2, and None is the core's default.
            var rewardScreens = new List<UIScreen> { Screen(rewardsUI, "None", new List<UIScreen>()) };
            RewardScreen = Screen(rewardsUI, "Reward", rewardScreens);
            HighScoreScreen = Screen(rewardsUI, "HighScore", rewardScreens);
            RewardsUI.Set("_screens", rewardScreens.ToArray()).Set("_defaultScreen", rewardScreens[0])
                .Set("_groupElements", new ScreenGroupElement[0]);
            // The defeat box too shows over the play screen, in a core of its own.
            var defeatUI = Go("DefeatUI", root);
            // The defeat core has the same layout: None first as the default and Defeat at index
            // 1. This core is not kept in a field.
            var defeatScreens = new List<UIScreen> { Screen(defeatUI, "None", new List<UIScreen>()) };
            DefeatScreen = Screen(defeatUI, "Defeat", defeatScreens);
            defeatUI.AddComponent<UICore>().Set("_screens", defeatScreens.ToArray()).Set("_defaultScreen", defeatScreens[0])
                .Set("_groupElements", new ScreenGroupElement[0]);

            StartButton = Widget<Button>(MainScreen, "Start");
            // The starter gets the start button and both the play and tutorial screens.
            var starter = MainScreen.gameObject.AddComponent<UIGameStarter>().Set("_startButton", StartButton)
                .Set("_playmode", PlayScreen).Set("_tutorial", TutorialScreen);

            CoinsText = Widget<Text>(PlayScreen, "Coins");
            DiamondsText = Widget<Text>(PlayScreen, "Diamonds");
            RatingText = Widget<Text>(PlayScreen, "Rating");
            ScoreText = Widget<Text>(PlayScreen, "Score");
            PauseButton = Widget<Button>(PlayScreen, "PauseButton");
            // Three HP images are made on the play screen. _hpParent is their common parent, read
            // from the first image, and the HP prefab is passed as _hpContainer.
            var hp = new List<Image> { Widget<Image>(PlayScreen, "HP1"), Widget<Image>(PlayScreen, "HP2"), Widget<Image>(PlayScreen, "HP3") };
            var hpPrefab = UnityHost.Prefab("HP").AddComponent<Image>();
            var stats = PlayScreen.gameObject.AddComponent<UIPlaymodeStats>().Set("_coinAmount", CoinsText)
                .Set("_diamondsAmount", DiamondsText).Set("_rating", RatingText).Set("_healthImages", hp)
                .Set("_fullHP", new Sprite()).Set("_emptyHP", new Sprite()).Set("_hpContainer", hpPrefab)
                .Set("_hpParent", hp[0].transform.parent);
            var score = PlayScreen.gameObject.AddComponent<UIPlaymodeScore>().Set("_value", ScoreText);
            var pause = PlayScreen.gameObject.AddComponent<UIPlayModePauseButton>()
                .Set("_transition", new UITransitionEntry(PauseButton).Set("_destination", PauseScreen));

            RewardGoldText = Widget<TextMeshProUGUI>(RewardScreen, "Gold");
            RewardScoreText = Widget<TextMeshProUGUI>(RewardScreen, "Score");
            NextButton = Widget<Button>(RewardScreen, "Next");
            DoubleUpButton = Widget<Button>(RewardScreen, "DoubleUp");
            HighScoreText = Widget<TextMeshProUGUI>(HighScoreScreen, "Amount");
            HighScoreNextButton = Widget<Button>(HighScoreScreen, "Next");
            // The indicator and the high-score component refer to each other. The indicator is
            // made first, the high-score component takes it, and then setting _hs closes the loop,
            // so these steps must stay in this order.
            var indicator = RewardScreen.gameObject.AddComponent<RewardIdicator>()
                .Set("_gold", Entry(RewardGoldText)).Set("_diamonds", Entry(Widget<TextMeshProUGUI>(RewardScreen, "Diamonds")))
                .Set("_score", Entry(RewardScoreText)).Set("_goldText", Widget<TextMeshProUGUI>(RewardScreen, "GoldTotal"))
                .Set("_next", NextButton).Set("_doubleUp", DoubleUpButton);
            var highScore = HighScoreScreen.gameObject.AddComponent<HighScoreIndicator>().Set("_amount", HighScoreText).Set("_idicator", indicator);
            indicator.Set("_hs", highScore);
            // The double-up button gets the indicator, and the Next button as _blockedByAd.
            DoubleUpButton.gameObject.AddComponent<UIRewardDoubleUpBtn>().Set("_adButton", DoubleUpButton)
                .Set("_controller", indicator).Set("_blockedByAd", NextButton);
            // One reward caller on the play screen is shared by the pause navigation and the
            // defeat box, so both reach the same indicator.
            var rewardCaller = PlayScreen.gameObject.AddComponent<UIPMRewardCaller>().Set("_indicator", indicator);

            ContinueButton = Widget<Button>(PauseScreen, "Continue");
            ExitButton = Widget<Button>(PauseScreen, "Exit");
            var pauseNav = PauseScreen.gameObject.AddComponent<UIPlayModePauseNav>().Set("_exit", ExitButton)
                .Set("_mainScreen", MainScreen).Set("_rewardCaller", rewardCaller);
            // Continue goes through a UIPrevScreenTransition, which is appended to the pause
            // screen's extensions below.
            var back = ContinueButton.gameObject.AddComponent<Synovik.UI.UICore.UIPrevScreenTransition>().Set("_button", ContinueButton);

            RestartCostText = Widget<Text>(DefeatScreen, "Cost");
            RestartButton = Widget<Button>(DefeatScreen, "Restart");
            AdRestartButton = Widget<Button>(DefeatScreen, "AdRestart");
            DefeatExitButton = Widget<Button>(DefeatScreen, "Exit");
            // The defeat box gets the restart widgets, a wait slider with _time 5 and _steps 10,
            // the main screen and the shared reward caller.
            var defeat = DefeatScreen.gameObject.AddComponent<UIDefeatBoxController>().Set("_cost", RestartCostText)
                .Set("_total", Widget<Text>(DefeatScreen, "Total")).Set("_restart", RestartButton).Set("_adRestart", AdRestartButton)
                .Set("_exit", DefeatExitButton).Set("_waitSlider", Widget<Slider>(DefeatScreen, "Wait")).Set("_time", 5f)
                .Set("_steps", 10).Set("_main", MainScreen).Set("_rewardCaller", rewardCaller);
            // The ad restart component holds the defeat controller, so it can only be added after
            // that controller exists.
            AdRestartButton.gameObject.AddComponent<UIRebornForAdButton>().Set("_adButton", AdRestartButton).Set("_controller", defeat);

            // Each component becomes an extension of its screen only now, once all of them,
            // including the shared reward caller, exist and are wired.
            Extensions(MainScreen, starter);
            Extensions(PlayScreen, stats, score, pause, rewardCaller);
            Extensions(PauseScreen, pauseNav, back);
            Extensions(DefeatScreen, defeat);
            Extensions(RewardScreen, indicator);
            // HighScore's Next button gets a UIPrevScreenTransition of its own.
            Extensions(HighScoreScreen, highScore, HighScoreNextButton.gameObject
                .AddComponent<Synovik.UI.UICore.UIPrevScreenTransition>().Set("_button", HighScoreNextButton));
        }

        /// <summary>
        /// Screen fills these lists while the builders run, and BuildGame copies them. BuildUI
        /// clears both at the start of each build.
        /// </summary>
        public static readonly List<UIScreen> Screens = new List<UIScreen>();
        public static readonly List<ScreenGroupElement> GroupElements = new List<ScreenGroupElement>();

        /// A screen of the UICore, inactive until shown; its id is its place in Screens.
        public static T Screen<T>(GameObject ui, string name, List<UIScreen> screens = null) where T : UIScreen
        {
            // The object is deactivated before the component is added, so Unity does not run the
            // screen's Awake until it is activated.
            var go = Go(name, ui);
            go.SetActive(false);
            var screen = go.AddComponent<T>();
            // A ScreenGroupElement always goes to GroupElements, even when a list is passed. Any
            // other screen goes to the given list, or to Screens when none is given.
            if (screen is ScreenGroupElement element) GroupElements.Add(element);
            else (screens ?? Screens).Add(screen);
            return screen;
        }

        /// <summary>
        /// Non-generic form for plain UIScreen components.
        /// </summary>
        public static UIScreen Screen(GameObject ui, string name, List<UIScreen> screens = null) => Screen<UIScreen>(ui, name, screens);

        /// A button that shows the destination screen.
        public static UITransition Transition(Button button, UIScreen destination) =>
            button.gameObject.AddComponent<UITransition>().Set("_transition", new UITransitionEntry(button).Set("_destination", destination));

        /// <summary>
        /// Passes the name and the parent's object to Go and adds one T to the object it returns.
        /// </summary>
        public static T Widget<T>(Component parent, string name) where T : Component => Go(name, parent.gameObject).AddComponent<T>();

        /// Adds extensions to those the screen already has.
        public static void Extensions(UIScreen screen, params ScreenLogicExtension[] extensions)
        {
            // The private _extensions field is declared on UIScreen, so it is looked up on that
            // type and read from this screen. The current array is copied into a list, the new
            // extensions are appended after it, and the result is written back. Calls therefore
            // accumulate: BuildUI gives the main screen its starter, and BuildMetaScreens later
            // adds four transitions behind it.
            var all = new List<ScreenLogicExtension>((ScreenLogicExtension[])typeof(UIScreen)
                .GetField("_extensions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen));
            all.AddRange(extensions);
            screen.Set("_extensions", all.ToArray());
        }

        /// <summary>
        /// An entry's Go is the text's own object.
        /// </summary>
        private static RewardIndicatorEntry Entry(TextMeshProUGUI text) =>
            new RewardIndicatorEntry().Set("Text", text).Set("Go", text.gameObject);
    }
}
