// The host's part of the "ProdGame" scene for boosters, weapons, the tutorial, turns and daily prizes: their prefabs,
// chunk entries, the runner's other weapons and the play-mode panels that show them.
using System.Collections.Generic;
using System.Reflection;
using Synovik.Core.Character;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Character.Weapons;
using Synovik.Core.Props;
using Synovik.Core.World;
using Synovik.Meta.Equipment;
using Synovik.UI.UILogic;
using UIC;
using UILogic;
using UILogic.Notifications;
using UILogic.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class GameScenes
    {
        #region Content and scene parts of the run's extras

        /// <summary>
        /// Booster content built in BuildBoosterPickUps and handed to the pick-up prefabs.
        /// </summary>
        public static RatingBoost DoubleRating;
        public static HealthBoost ExtraLife;
        public static ShieldBooster ShieldBoost;
        public static PickUpBooster MagnetPickUp, WeaponPickUp, CoinsPickUp, RatingPickUp, LifePickUp, ShieldPickUp;
        /// <summary>
        /// Assigned inside the list built by BuildWeaponContent. BuildWeapons reads them as
        /// equipmentData, so they stay null unless that list has been built first.
        /// </summary>
        public static EquipmentInfo FryingPanInfo, LollipopInfo, PixelSwordInfo, ScytheInfo, ShieldInfo, ShovelInfo,
            MacheteInfo, KatanaInfo, ChainsawInfo;
        /// <summary>
        /// Prefabs that WorldGenerator spawns: the daily prize and the rotator used at turns.
        /// </summary>
        public static DailyPrize DailyPrizePrefab;
        public static ChunkRotator RotatorPrefab;
        public static Chunk TurnChunk;
        public static UIPlaymodeBoosterPanel BoosterPanel;
        public static UIAmmoPanel AmmoPanel;
        public static UIPLBonusPanel BonusPanel;
        public static PMBonusIndicator BonusIndicator;
        public static UIWeaponSkill WeaponSkill;
        public static TapToShoot TapToShootHint;
        public static UITOPTNotificationController DailyPrizeNotification;
        public static UITutorialHelper TutorialHelper;
        /// <summary>
        /// Widgets made under the play screen by BuildPlayModePanels, kept as fields so they can be
        /// reached afterwards.
        /// </summary>
        public static Image SkillFill, SkillIcon, BonusIcon;
        public static Slider BonusTimer, DailyPrizeProgress;
        public static Text BulletsText, DailyPrizeAmount;
        /// <summary>
        /// The tutorial hand and the daily prize box start inactive.
        /// </summary>
        public static GameObject BulletsContainer, CoinsBonusMark, RatingBonusMark, DailyPrizeBox, TutorialHand;

        #endregion

        /// <summary>
        /// Pick-ups and prizes are built before WorldGenerator is configured, because it takes
        /// those prefabs. The play-mode panels come last since they use Shop and the screens built
        /// earlier.
        /// </summary>
        static partial void BuildRunExtras(GameObject root)
        {
            BuildBoosterPickUps();
            BuildWeapons();
            BuildTutorialElements();
            BuildTurnAndPrizes();
            // Chunks are removed once both their ends are farther than the removal distance: it must exceed the generation
            // distance (50), or a chunk spawned ahead is removed at once (and the 60 m tutorial chunk under the runner).
            WorldGenerator.Set("magnetBooster", MagnetPickUp).Set("weaponBooster", WeaponPickUp)
                .Set("otherBoosters", new List<PickUpBooster> { CoinsPickUp, RatingPickUp, LifePickUp, ShieldPickUp })
                .Set("startBoosterSpawnDistance", 40f).Set("midBoosterSpawnDistance", 200f)
                .Set("dailyPrizePrefab", DailyPrizePrefab).Set("startDailyMinSpawnDistance", 30f)
                .Set("startDailyMaxSpawnDistance", 50f).Set("midDailyPrizeMinSpawnDistance", 100f)
                .Set("midDailyPrizeMaxSpawnDistance", 200f).Set("chunkRotatorPrefab", RotatorPrefab);
            // Boosters appear first at 40 and then from 200 on. Daily prizes appear first between
            // 30 and 50, then between 100 and 200.
            BuildPlayModePanels();
        }

        private static void BuildBoosterPickUps()
        {
            // DoubleRating doubles rating (coef 2). ExtraLife is one-time and adds 1 life. Ids
            // 31–33 tell the three apart.
            DoubleRating = Boost<RatingBoost>(31, "Double rating", "Двойной рейтинг", Booster.DurationType.Temporal, 10, 150).Set("coef", 2f);
            ExtraLife = Boost<HealthBoost>(32, "Extra life", "Доп. жизнь", Booster.DurationType.OneTime, 0, 100).Set("amount", 1);
            ShieldBoost = Boost<ShieldBooster>(33, "Shield", "Щит", Booster.DurationType.Temporal, 5, 150);
            // Magnet, Ammo and DoubleCoins are set up elsewhere; each booster gets its own pick-up
            // prefab here.
            MagnetPickUp = PickUp("MagnetPickUp", Magnet);
            WeaponPickUp = PickUp("WeaponPickUp", Ammo);
            CoinsPickUp = PickUp("CoinsPickUp", DoubleCoins);
            RatingPickUp = PickUp("RatingPickUp", DoubleRating);
            LifePickUp = PickUp("LifePickUp", ExtraLife);
            ShieldPickUp = PickUp("ShieldPickUp", ShieldBoost);
            // A booster now and then, on the tracks the chunks leave free.
            CoinChunk.boostersArray = new[] { BoosterAt(0.3f, 0, BoosterEntry.BoosterType.Magnet) };
            // Each ordinary chunk gets one booster slot, on its own track: 0 for coins, 1 for
            // obstacles, -1 for zombies.
            ObstacleChunk.boostersArray = new[] { BoosterAt(0.8f, 1, BoosterEntry.BoosterType.Weapon) };
            ZombieChunk.boostersArray = new[] { BoosterAt(0.3f, -1, BoosterEntry.BoosterType.Other) };
        }

        /// <summary>
        /// A trigger sphere, so the runner passes through the pick-up instead of colliding. The
        /// child "Visual" is what gets rotated.
        /// </summary>
        private static PickUpBooster PickUp(string name, Booster booster)
        {
            var go = UnityHost.Prefab(name);
            var collider = go.AddComponent<SphereCollider>();
            collider.isTrigger = true;
            return go.AddComponent<PickUpBooster>().Set("attachedCollider", collider).Set("booster", booster)
                .Set("rotationObject", Go("Visual", go).transform);
        }

        /// <summary>
        /// The constructor takes the position and track; the class and spawn logic are set in the
        /// initializer.
        /// </summary>
        private static BoosterEntry BoosterAt(float position, int track, BoosterEntry.BoosterType type) =>
            new BoosterEntry(position, track) { BoosterClass = type, SpawnLogic = BoosterEntry.BoosterSpawnLogic.ByRange };

        /// The other melee weapons' content, which the loader's MetaEntityManager and the shop hold with the rest.
        private static List<EquipmentInfo> BuildWeaponContent() => new List<EquipmentInfo>
        {
            (FryingPanInfo = MeleeItem(31, "Frying pan", "Сковорода")),
            (LollipopInfo = MeleeItem(32, "Lollipop", "Леденец")),
            (PixelSwordInfo = MeleeItem(33, "Pixel sword", "Пиксельный меч")),
            (ScytheInfo = MeleeItem(34, "Scythe", "Коса")),
            (ShieldInfo = MeleeItem(35, "Shield", "Щит")),
            (ShovelInfo = MeleeItem(36, "Shovel", "Лопата")),
            (MacheteInfo = MeleeItem(37, "Machete", "Мачете")),
            (KatanaInfo = MeleeItem(38, "Katana", "Катана")),
            (ChainsawInfo = MeleeItem(39, "Chainsaw", "Бензопила")),
        };

        /// <summary>
        /// The runner's weapon list is private, so it is reached through reflection. New weapons
        /// are appended to that same list object, so the runner sees them without reassignment. A
        /// renamed field makes GetField return null.
        /// </summary>
        private static void BuildWeapons()
        {
            var runner = Runner.gameObject;
            var weapons = (List<Weapon>)typeof(RunnerCharacter)
                .GetField("weapons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Runner);
            var axe = weapons.Find(weapon => weapon is Synovik.Core.Character.Weapons.Axe);
            // The axe the runner already has becomes activatable after 3 zombies and, on
            // activation, gets rating coefficient 2 for 5.
            Skill(axe, 3).Set("ratingCoeficient", 2f).Set("ratingDuration", 5f);
            // Each weapon is a component on its own child of the runner. Shield, Shovel and
            // Machete skip Skill and use their own thresholds instead: 2 zombies, 5 coins, 1 extra
            // life.
            weapons.AddRange(new Weapon[]
            {
                Skill(Go("FryingPan", runner).AddComponent<FryingPan>().Set("equipmentData", FryingPanInfo), 3)
                    .Set("invincibilityDuration", 3f).Set("invincibilityColor", Color.red),
                Skill(Go("Lollipop", runner).AddComponent<Lollipop>().Set("equipmentData", LollipopInfo), 3),
                Skill(Go("PixelSword", runner).AddComponent<PixelSword>().Set("equipmentData", PixelSwordInfo), 5),
                Skill(Go("Scythe", runner).AddComponent<Scythe>().Set("equipmentData", ScytheInfo), 3).Set("maxDistance", 10f),
                Go("Shield", runner).AddComponent<Shield>().Set("equipmentData", ShieldInfo)
                    .Set("zombiesForInvincibility", 2).Set("invicibilityDuration", 3f).Set("color", Color.blue),
                Go("Shovel", runner).AddComponent<Shovel>().Set("equipmentData", ShovelInfo).Set("requiredCoins", 5),
                Go("Machete", runner).AddComponent<Machete>().Set("equipmentData", MacheteInfo).Set("additionalLives", 1),
                Skill(Go("Katana", runner).AddComponent<Katana>().Set("equipmentData", KatanaInfo), 2),
                Skill(Go("Chainsaw", runner).AddComponent<Chainsaw>().Set("equipmentData", ChainsawInfo), 2),
            });
        }

        /// <summary>
        /// Every extra weapon is a melee item priced at 0 in coins.
        /// </summary>
        private static EquipmentInfo MeleeItem(int id, string en, string ru) =>
            Item(id, en, ru, EquipmentInfo.EquipmentType.MeleeWeapon, Synovik.Core.Props.Currency.CurrencyType.Coin, 0, false);

        /// A weapon whose ability a tap activates once its zombie counter is reached; the counter shows in play mode.
        private static T Skill<T>(T weapon, int zombies) where T : Weapon =>
            weapon.Set("isActivatable", true).Set("zombieCountToActivate", zombies).Set("hasUICounter", true)
                .Set("hasPassiveEffect", true).Set("zombieCountToHighlight", zombies);

        /// <summary>
        /// Triggers along the tutorial chunk at z = 4, 12, 22, 32, 50 and 57. The allowed
        /// directions widen step by step: Left only, then Left|Right, then everything but Down,
        /// then all four.
        /// </summary>
        private static void BuildTutorialElements()
        {
            // The union of the four directions. Removing one, as in all & ~Down, leaves the other
            // three.
            var all = CharacterPlayerController.InputDirection.Up | CharacterPlayerController.InputDirection.Down |
                      CharacterPlayerController.InputDirection.Left | CharacterPlayerController.InputDirection.Right;
            var chunk = TutorialChunk.gameObject;
            Element(chunk, "Start", 4).Set("startingElement", true);
            Element(chunk, "Left", 12).Set("inputDirection", CharacterPlayerController.InputDirection.Left)
                .Set("afterExitDirections", CharacterPlayerController.InputDirection.Left);
            Element(chunk, "Right", 22).Set("inputDirection", CharacterPlayerController.InputDirection.Right)
                .Set("afterExitDirections", CharacterPlayerController.InputDirection.Left | CharacterPlayerController.InputDirection.Right);
            Element(chunk, "Up", 32).Set("inputDirection", CharacterPlayerController.InputDirection.Up)
                .Set("afterExitDirections", all & ~CharacterPlayerController.InputDirection.Down);
            Element(chunk, "Down", 50).Set("inputDirection", CharacterPlayerController.InputDirection.Down)
                .Set("afterExitDirections", all);
            Element(chunk, "Finish", 57).Set("finishingElement", true).Set("afterExitDirections", all);
        }

        /// <summary>
        /// The trigger box is 7.5 wide, 2 high and 4 deep, and sits 1 above the chunk at the given
        /// z.
        /// </summary>
        private static TutorialElement Element(GameObject chunk, string name, float z)
        {
            var go = Go("Tutorial" + name, chunk, new Vector3(0, 1, z));
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(7.5f, 2, 4);
            return go.AddComponent<TutorialElement>().Set("attachedCollider", box).Set("showUIElement", true);
        }

        private static void BuildTurnAndPrizes()
        {
            // A chunk that goes on ahead and turns left at its end, now and then after an ordinary chunk; a rotator turns
            // the runner onto the side chunk.
            TurnChunk = MakeChunk("Turn", 30, TrackSpawnOptions.None);
            // After the turn, any of the three ordinary chunks can follow. Adding the turn to each
            // of them creates the loop that lets turns recur.
            TurnChunk.FrontNextChunks.PossibleChunks.AddRange(new[] { CoinChunk, ObstacleChunk, ZombieChunk });
            foreach (var chunk in new[] { CoinChunk, ObstacleChunk, ZombieChunk })
            {
                chunk.FrontNextChunks.PossibleChunks.Add(TurnChunk);
            }
            // The side chunk's anchor lies 3.75 to the left, at z 25 of the 30 m turn chunk.
            var left = Go("LeftChunk", TurnChunk.gameObject, new Vector3(-3.75f, 0, 25));
            // The floor of the turn's inner corner, between the straight ground and the side chunk's.
            Go("Corner", TurnChunk.gameObject, new Vector3(-7.5f, -0.5f, 17.5f), LevelLayer).AddComponent<BoxCollider>().size = new Vector3(7.5f, 1, 7.5f);
            // The side branch continues only with the coin chunk.
            TurnChunk.Set("hasLeftChunk", true).Set("leftChunkPosition", left.transform).Set("leftChunkRadius", 5f)
                .Set("leftNextChunks", new SpawnableChunks { PossibleChunks = new List<Chunk> { CoinChunk } });

            var rotator = UnityHost.Prefab("Rotator");
            var box = rotator.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The generator places it on the turn's inner track: 12.5 m wide, it reaches the outer track too.
            box.size = new Vector3(12.5f, 2, 1);
            // The rotator needs its trigger box before the component goes on, since both end up on
            // the same prefab.
            RotatorPrefab = rotator.AddComponent<ChunkRotator>();

            var prize = UnityHost.Prefab("DailyPrize");
            var prizeBox = prize.AddComponent<BoxCollider>();
            prizeBox.isTrigger = true;
            // The visual child spins at 90.
            DailyPrizePrefab = prize.AddComponent<DailyPrize>().Set("attachedCollider", prizeBox)
                .Set("visual", Go("Visual", prize).transform).Set("rotateSpeed", 90f);
            // Replaces each chunk's prize positions with a single spot: centred, 1 up, at z 15.
            foreach (var chunk in new[] { CoinChunk, ObstacleChunk, ZombieChunk })
            {
                chunk.DailyPrizePositionEntries = new[] { new DailyPrizePositionEntry(new Vector3(0, 1, 15)) };
            }

            // The gun lies before the zombies.
            var activator = Go("WeaponActivator", ZombieChunk.gameObject, new Vector3(0, 1, 5));
            // A thin trigger (7.5 × 2 × 1) at z 5 of the zombie chunk that enables the Gun.
            var activatorBox = activator.AddComponent<BoxCollider>();
            activatorBox.isTrigger = true;
            activatorBox.size = new Vector3(7.5f, 2, 1);
            activator.AddComponent<WeaponActivator>().Set("attachedCollider", activatorBox).Set("rangeWeapon", Gun)
                .Set("isEnabling", true).Set("visual", Go("Visual", activator));
        }

        /// <summary>
        /// The order matters. BonusPanel has to exist for AmmoPanel, and AmmoPanel for
        /// BoosterPanel, because each one is passed to the next.
        /// </summary>
        private static void BuildPlayModePanels()
        {
            var bonus = Go("Bonus", PlayScreen.gameObject);
            BonusIcon = Go("Icon", bonus).AddComponent<Image>();
            BonusTimer = Go("Timer", bonus).AddComponent<Slider>();
            BonusPanel = bonus.AddComponent<UIPLBonusPanel>().Set("_bonusIcon", BonusIcon).Set("_bonusSlider", BonusTimer).Set("_anim", bonus.AddComponent<Animator>());

            var ammo = Go("Ammo", PlayScreen.gameObject);
            BulletsContainer = Go("Bullets", ammo);
            BulletsText = Go("Count", BulletsContainer).AddComponent<Text>();
            AmmoPanel = ammo.AddComponent<UIAmmoPanel>().Set("_bulletIcon", BulletsContainer.AddComponent<Image>())
                .Set("_bullets", BulletsText).Set("_bulletsContainer", BulletsContainer)
                .Set("_anim", ammo.AddComponent<Animator>()).Set("_bonusPanel", BonusPanel);

            // A single prefab row that the booster panel receives as its _container.
            var container = UnityHost.Prefab("BoosterContainer");
            var boosterContainer = container.AddComponent<UIBoosterCotainer>()
                .Set("_avatar", Go("Avatar", container).AddComponent<Image>()).Set("_use", Go("Use", container).AddComponent<UICButton>());
            var boosters = Go("Boosters", PlayScreen.gameObject);
            BoosterPanel = boosters.AddComponent<UIPlaymodeBoosterPanel>().Set("_shop", Shop)
                .Set("_containersParent", Go("Containers", boosters).transform).Set("_container", boosterContainer)
                .Set("_pickDuration", 3).Set("_animator", boosters.AddComponent<Animator>()).Set("_ammoPanel", AmmoPanel);
            // The main screen must already carry a UIGameStarter. GetComponent returns null if it
            // does not.
            MainScreen.GetComponent<UIGameStarter>().Set("_playmodeBooster", BoosterPanel);

            var indicator = Go("BonusIndicator", PlayScreen.gameObject);
            CoinsBonusMark = Go("Coins", indicator);
            RatingBonusMark = Go("Rating", indicator);
            BonusIndicator = indicator.AddComponent<PMBonusIndicator>().Set("_cointCoef", CoinsBonusMark).Set("_ratingCoef", RatingBonusMark);

            var skill = Go("WeaponSkill", PlayScreen.gameObject);
            SkillFill = Go("Fill", skill).AddComponent<Image>();
            SkillIcon = Go("Icon", skill).AddComponent<Image>();
            WeaponSkill = skill.AddComponent<UIWeaponSkill>().Set("_fill", SkillFill).Set("_icon", SkillIcon);

            var tap = Go("TapToShoot", PlayScreen.gameObject);
            TapToShootHint = tap.AddComponent<TapToShoot>().Set("_message", Go("Message", tap)).Set("_anim", tap.AddComponent<Animator>());

            // The notification box starts hidden.
            var notification = Go("DailyPrizeNotification", PlayScreen.gameObject);
            DailyPrizeBox = Go("Box", notification);
            DailyPrizeBox.SetActive(false);
            DailyPrizeProgress = Go("Progress", DailyPrizeBox).AddComponent<Slider>();
            DailyPrizeAmount = Go("Amount", DailyPrizeBox).AddComponent<Text>();
            var notificationBox = DailyPrizeBox.AddComponent<UITOPTNotificationContainer>().Set("_anim", DailyPrizeBox.AddComponent<Animator>())
                .Set("_animTime", 0.5f).Set("_slider", DailyPrizeProgress).Set("_amount", DailyPrizeAmount);
            // The controller shows the box for 2, and its container animates for 0.5.
            DailyPrizeNotification = notification.AddComponent<UITOPTNotificationController>().Set("_duration", 2)
                .Set("_container", notificationBox).Set("_shop", Shop);

            // All seven play-mode controllers are registered only after each one has been
            // configured.
            Extensions(PlayScreen, BoosterPanel, AmmoPanel, BonusPanel, BonusIndicator, WeaponSkill, TapToShootHint,
                DailyPrizeNotification);

            TutorialHand = Go("Hand", TutorialScreen.gameObject);
            var direction = Go("Direction", TutorialScreen.gameObject);
            TutorialHand.SetActive(false);
            direction.SetActive(false);
            // The hand and direction objects start inactive.
            TutorialHelper = TutorialScreen.gameObject.AddComponent<UITutorialHelper>().Set("_anim", TutorialScreen.gameObject.AddComponent<Animator>())
                .Set("_palec", TutorialHand).Set("_direction", direction).Set("_playmode", PlayScreen)
                .Set("_main", MainScreen);
            Extensions(TutorialScreen, TutorialHelper);
        }
    }
}
