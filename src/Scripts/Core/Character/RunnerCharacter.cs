/*
 * Drives a three-lane runner character. Each frame it finds the chunk underneath, moves forward
 * along that chunk at a speed scaled by difficulty, eases toward the target lane and applies its
 * own gravity, with jumps shaped by curves. MoveToSide, Jump and Slide only change state such as
 * currentTrack, the jump and slide flags and coroutines, which Update and ApplyGravity then act
 * on. Health goes through the NumberOfLives setter, which raises DamageTaken. The handler then
 * either reports death once or starts a timed invincibility that blinks the skin materials and
 * changes which environment layers collide with the character. Skins and weapons are picked from
 * player equipment data by info id and parented to bones of the current skin.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Props.Obstacles;
using Synovik.Core.Camera;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Character.Weapons;
using Synovik.Core.World;
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using NaughtyAttributes;
using PG.EditorExtensions;
using PG.StandardExtensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Synovik.Core.Character
{
    /// <summary>
    /// Needs a CharacterController for all movement, plus a CapsuleCollider that is resized
    /// together with the controller while sliding.
    /// </summary>
    [AddComponentMenu("Synovik/Runner/Runner character")]
    [RequireComponent(typeof(CharacterController), typeof(CapsuleCollider), typeof(Rigidbody))]
    public class RunnerCharacter : MonoBehaviour
    {
        #region Inspector

        /// <summary>
        /// Everything the runner moves goes through this controller's Move calls: forward running,
        /// lane changes, gravity and the after-swipe arc.
        /// </summary>
        [Header("Attached components")] [SerializeField]
        private CharacterController characterController;

        [SerializeField] private CharacterPlayerController characterPlayerController;
        [SerializeField] private RunnerAnimationController runnerAnimationController;
        [SerializeField] private Weapons.WeaponAimer weaponAimer;
        [SerializeField] private RunnerCoinMagnet coinMagnet;
        [SerializeField] private RunnerEffects runnerEffects;
        [SerializeField] private CapsuleCollider attachedCollider;
        [SerializeField] private CameraController attachedCameraController;

        /// <summary>
        /// Candidate weapons for both slots, matched against equipment data by
        /// EquipmentData.InfoID. Start deactivates all of them, so only equipped ones are shown.
        /// </summary>
        [Header("Weapons")] [ContextMenuItem("Find weapons", "TryFindWeapons")] [SerializeField]
        [ReorderableList]
        private List<Weapon> weapons;

        /// <summary>
        /// Candidate skins, matched by SkinData.InfoID in EquipSkin. Start deactivates all of them
        /// before the current one is equipped.
        /// </summary>
        [SerializeField]
        [ReorderableList]
        private List<Skin> skins;

        /// <summary>
        /// Used for both current and maximum lives on every Initialize, so a restart or continue
        /// always returns to this count.
        /// </summary>
        [Header("Running parameters")] [SerializeField]
        private int defaultNumberOfLives;

        /// <summary>
        /// Seconds between StartRunning and IsRunning becoming true. Movement and input stay off
        /// until then.
        /// </summary>
        [SerializeField] private float runningDelay;
        [SerializeField] private float runningSpeed;
        /// <summary>
        /// Added speed at full difficulty. With runningSpeed 10, additionalRunningSpeed 5 and
        /// difficulty 0.4, CurrentSpeed is 10 + 0.4 * 5 = 12.
        /// </summary>
        [SerializeField] private float additionalRunningSpeed;
        /// <summary>
        /// Sideways speed toward the target lane. It also sets how far ahead MoveToSide checks for
        /// environment.
        /// </summary>
        [SerializeField] private float horizontalSpeed;

        [Header("Other movement parameters")] [SerializeField]
        private float slidingDuration;

        /// <summary>
        /// Vertical speed set when Slide is called in mid-air. It is normally negative, which pulls
        /// the character down before the queued slide starts on landing.
        /// </summary>
        [SerializeField] private float slideDuringJumpAdditionSpeed;
        /// <summary>
        /// How long IsAfterSwipe stays true after the last frame that had a sideways step.
        /// </summary>
        [SerializeField] private float afterSwipeDuration;

        /// <summary>
        /// Apex height used for the launch speed in ApplyGravity. The curves below then reshape
        /// gravity, so the measured height can differ; ApplyGravity logs the measured height.
        /// </summary>
        [SerializeField] private float jumpHeight;
        [SerializeField] private float jumpDuration;
        /// <summary>
        /// Multiplies gravity while rising. It is evaluated at elapsed jump time divided by
        /// jumpDuration.
        /// </summary>
        [SerializeField] private AnimationCurve jumpUpCurve;
        [SerializeField] private float jumpDownDuration;
        /// <summary>
        /// Multiplies gravity while falling. It is evaluated at the time since the apex divided by
        /// jumpDownDuration.
        /// </summary>
        [SerializeField] private AnimationCurve jumpDownCurve;
        /// <summary>
        /// When set, MoveToSide raycasts against the two masks below before letting the character
        /// change lane.
        /// </summary>
        [SerializeField] private bool blockSideMoveOnEnviorment;
        [SerializeField] private LayerMask enviormentLayerMask;
        [SerializeField] private LayerMask obstacleLayerMask;
        /// <summary>
        /// Forward speed multiplier while sliding. It is applied on top of speedCoefficient in
        /// PerformMovement.
        /// </summary>
        [SerializeField] [Range(0f, 2f)] private float slidingSpeedCoef = 1f;

        [Header("After swipe settings")] [SerializeField]
        private bool checkEnemyAfterSwipe;

        /// <summary>
        /// Upper bound, in seconds, of running time used to find the reach. The reach is this times
        /// CurrentSpeed, capped by afterSwipeHitMaxDistance.
        /// </summary>
        [SerializeField] private float afterSwipeHitMaxDuration;
        [SerializeField] private float afterSwipeHitMaxDistance;
        [SerializeField] private float afterSwipeHitMaxHeight;
        /// <summary>
        /// Scales afterSwipeHitMaxHeight by how much of afterSwipeHitMaxDuration the attack takes,
        /// so shorter attacks can have lower arcs.
        /// </summary>
        [FormerlySerializedAs("afterSwipeHitHeightCurve")] [SerializeField] private AnimationCurve afterSwipeHitMaxHeightCurve;
        /// <summary>
        /// Shape of the arc over normalized attack time, from 0 to 1, multiplied by the scaled
        /// maximum height.
        /// </summary>
        [SerializeField] private AnimationCurve afterSwipeHitHeighttCurve;

        /// <summary>
        /// When false, the enemy must be less than upMaxHeightDifference above and less than
        /// downMaxHeightDifference below the character.
        /// </summary>
        [SerializeField] private bool ignoreHeightDifference;
        [SerializeField] private float upMaxHeightDifference;
        [SerializeField] private float downMaxHeightDifference;

        [Header("Invincibility settings")] [SerializeField]
        private float invicibilityDuration;

        /// <summary>
        /// Materials that blink during invincibility. EquipSkin replaces this list with the
        /// equipped skin's materials.
        /// </summary>
        [SerializeField] private List<Material> playerMaterials;
        [SerializeField] private string blinkPropertyName;
        /// <summary>
        /// Filled in Start from blinkPropertyName, so any value set in the inspector is
        /// overwritten.
        /// </summary>
        [SerializeField] [PG.EditorExtensions.ReadOnly] private int blinkPropertyID;
        /// <summary>
        /// Seconds the blink value stays on in each cycle. blinkingTimeout is the off time.
        /// </summary>
        [SerializeField] private float blinkingDuration;
        [SerializeField] private float blinkingTimeout;
        [SerializeField] private float blinkingValue = 1f;
        /// <summary>
        /// Each of these two masks is turned into one layer index with log2. A mask value of 256
        /// gives layer 8, so each should hold exactly one layer.
        /// </summary>
        [SerializeField] private LayerMask enviormentLayer;
        [SerializeField] private LayerMask enviormentTriggerLayer;

        [Header("Other settings")] [SerializeField]
        private float groundDistance = 0.1f;

        [SerializeField] private LayerMask groundLayerMask;

        /// <summary>
        /// Invoked after every damage that gets past the invincibility check, after lives have
        /// already changed.
        /// </summary>
        [Header("Public events")] [SerializeField]
        private UnityEvent onHit;

        #endregion

        #region Public properties

        public CameraController CameraController => attachedCameraController;
        public CharacterPlayerController CharacterPlayerController => characterPlayerController;
        public RunnerAnimationController RunnerAnimationController => runnerAnimationController;
        public WeaponAimer WeaponAimer => weaponAimer;
        public RunnerCoinMagnet CoinMagnet => coinMagnet;
        public RunnerEffects RunnerEffects => runnerEffects;

        /// <summary>
        /// The last chunk found under the character. It keeps its old value on frames where the
        /// downward ray hits nothing.
        /// </summary>
        public Chunk CurrentChunk { get; private set; }
        /// <summary>
        /// Obstacles the character is inside. While this is not empty, unforced calls that would
        /// restore environment collisions do nothing. Initialize resets it.
        /// </summary>
        public List<VolumetricObstacle> EnteredObstacles;

        /// <summary>
        /// Equal to runningSpeed * speedCoefficient, the forward speed PerformMovement applies when
        /// not sliding.
        /// </summary>
        public float CurrentSpeed => runningSpeed + GameManager.DifficultyCoefficent * additionalRunningSpeed;

        public float BaseSpeed => runningSpeed;

        /// <summary>
        /// Lane index: -1 is left, 0 is middle, 1 is right.
        /// </summary>
        public int CurrentTrack => currentTrack;

        public int NumberOfLives
        {
            get => numberOfLives;
            // DamageTaken fires only when lives drop while running. HealthChanged fires on every
            // set, including raises and equal values.
            set
            {
                bool isLifesLost = value < numberOfLives;
                numberOfLives = value;

                if (isLifesLost && IsRunning) { DamageTaken?.Invoke(); }

                HealthChanged?.Invoke();
            }
        }

        public int MaxNumberOfLives
        {
            get => maxNumberOfLives;
            // Moves current lives by the same delta as the maximum. With max 3 and lives 2,
            // setting max to 5 gives 4 lives. Lowering the maximum lowers lives through the
            // setter, so while running it counts as damage.
            set
            {
                int delta = value - maxNumberOfLives;
                maxNumberOfLives = value;
                NumberOfLives += delta;
            }
        }

        public bool IsRunning { get; private set; }
        public bool IsJumping { get; private set; }
        public bool IsSliding { get; private set; }

        public bool IsSwiping { get; private set; }

        public bool IsInvincible
        {
            get => isInvicible;
            private set { isInvicible = value; }
        }

        /// <summary>
        /// Compared against Time.time, so it stays true for afterSwipeDuration after the last frame
        /// with a sideways step.
        /// </summary>
        public bool IsAfterSwipe => Time.time < afterSwipeDuration + afterSwipeStartTime;

        public SideDirection LastSwitchedDirection { get; private set; }

        /// <summary>
        /// When true, Update skips PerformMovement, so something else must move the character.
        /// Gravity still applies.
        /// </summary>
        public bool MovementOverriden { get; set; }

        /// <summary>
        /// Casts from the transform's pivot. Ground must be within groundDistance below the pivot
        /// on groundLayerMask.
        /// </summary>
        public bool IsGrounded => Physics.Raycast(transform.position, Vector3.down, groundDistance, groundLayerMask);
        /// <summary>
        /// Null when no range weapon is set, and also when the stored weapon is not a RangeWeapon.
        /// </summary>
        public RangeWeapon CurrentRangeWeapon => currentRangeWeapon as RangeWeapon;
        public Weapon CurrentMeleeWeapon => currentMeleeWeapon;

        public Skin CurrentSkin => currentSkin;

        #endregion

        #region Public events

        public event System.Action PlayerRespawned;
        public event System.Action<Skin> SkinChanged;
        public event System.Action<Booster,float> BoosterActivated;
        /// <summary>
        /// Raised only by the NumberOfLives setter. Start subscribes OnDamageTaken to it.
        /// </summary>
        public event System.Action DamageTaken;
        public event System.Action HealthChanged;
        public event System.Action StoppedRunning;
        public event System.Action StartedRunning;
        public event System.Action Jumped;
        public event System.Action Slided;
        public event System.Action MovedLeft;
        public event System.Action MovedRight;
        public event System.Action Died;

        public event System.Action ShootingStarted;
        public event System.Action ShootingFinished;
        public event System.Action<float> EnemyAfterSwipeJumpHit;
        public event System.Action BeforeZombieDamaging;
        public event System.Action AfterZombieDamaging;
        public event System.Action<float> BeforeInstantZombieDamaging;

        #endregion

        #region Unity callbacks

        /// <summary>
        /// The equipment subscriptions are made only when PlayerDataManager exists, so equipment
        /// changes are ignored otherwise.
        /// </summary>
        private void Start()
        {
            if (ManagerSingleton<PlayerDataManager>.IsInstantiated)
            {
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.WeaponsChanged += EquipWeapon;
                ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.SkinChanged += EquipSkinWithDelay;

            }

            foreach (Weapon weapon in weapons)
            {
                weapon.gameObject.SetActive(false);
            }
            
            foreach (Skin skin in skins)
            {
                skin.gameObject.SetActive(false);
            }
            
            // Runs before Initialize because EquipMeleeWeapon parents the weapon to
            // currentSkin.HandBone. The event is suppressed for this first equip.
            EquipSkin(true);

            // The booster list and the blocked-track set must exist before Initialize, which
            // iterates the list and calls SetTrackBlockers on the set.
            activeBoostersCoroutines = new List<Coroutine>();
            // Cached before any invincibility can start, since BeginInvincible writes through this
            // id.
            blinkPropertyID = Shader.PropertyToID(blinkPropertyName);
            DamageTaken += OnDamageTaken;

            blockedTracks = new HashSet<int>();
            Initialize(0, false);
        }

        /// <summary>
        /// Resets the character for a run. With continueRestart false it is a full reset: track
        /// blockers, booster coroutines, shield, magnet and camera. With continueRestart true it
        /// keeps those and starts invincibility. Lives are written to the fields directly, so the
        /// setter's DamageTaken is not raised.
        /// </summary>
        public void Initialize(int track, bool continueRestart)
        {
            UnequipWeapons();
            maxNumberOfLives = defaultNumberOfLives;
            numberOfLives = defaultNumberOfLives;
            HealthChanged?.Invoke();
            currentTrack = track;

            if (!continueRestart) { SetTrackBlockers(false, false, false); }

            // Forced reset of the collision layers. It must come before StartInvincibility so the
            // invincible mask is applied last. Being forced, it ignores EnteredObstacles, which is
            // replaced only below.
            SetObstacleCollisionMask(false, true);

            if (continueRestart) { StartInvincibility(invicibilityDuration, Color.white); }

            isDead = false;
            isPerfomingAfterSwipeHit = false;

            if (!continueRestart)
            {
                foreach (Coroutine coroutine in activeBoostersCoroutines)
                {
                    if (coroutine != null) { StopCoroutine(coroutine); }
                }

                RunnerEffects.ActivateShieldEffect(false);
                coinMagnet.ActivateMagnet(false);
            }

            // The blocked set is emptied again even though SetTrackBlockers above already removed
            // all three lanes.
            if (!continueRestart) { blockedTracks = new HashSet<int>(); }

            EnteredObstacles = new List<VolumetricObstacle>();

            MovementOverriden = false;

            attachedCameraController.AttachOnPlayer();

            if (!continueRestart)
            {
                attachedCameraController.MoveToFront();
                weaponAimer.SetActiveState(false, 0);
            }

            EquipWeapon();
            // Clears any leftover fall or jump speed so the respawned character starts at rest
            // vertically.
            verticalSpeed = 0;
            PlayerRespawned?.Invoke();
        }

        private void Update()
        {
            // Recomputed each frame from difficulty. With difficulty 0.4, additionalRunningSpeed 5
            // and runningSpeed 10 it is 1 + 0.4 * 5 / 10 = 1.2. runningSpeed must be nonzero here.
            speedCoefficient = 1f + GameManager.DifficultyCoefficent * additionalRunningSpeed / runningSpeed;
            // Runs before movement so PerformMovement uses this frame's chunk directions.
            UpdateCurrentChunk();

            if (IsRunning && !MovementOverriden) { PerformMovement(); }

            // Gravity stops below y -15 and during the after-swipe arc, which sets the height
            // itself.
            if (transform.position.y > -15f && !isPerfomingAfterSwipeHit) { ApplyGravity(); }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Delays the equip by 0.1 s through Invoke, then equips with the SkinChanged event raised.
        /// </summary>
        public void EquipSkinWithDelay()
        {
            Invoke(nameof(EquipSkinDelayed), 0.1f);
        }

        private void EquipSkinDelayed()
        {
            EquipSkin(false);
        }

        /// <summary>
        /// Reads PlayerDataManager.Instance without an instantiation check. If no skin in the list
        /// has the equipped id, LINQ First throws.
        /// </summary>
        public void EquipSkin(bool supressEventCall = false)
        {
            if (currentSkin != null) { currentSkin.Unequip(); }


            Equipment newSkin = ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CurrentSkin;

            if (newSkin != null)
            {
                currentSkin = skins.First(skin => skin.SkinData.InfoID == newSkin.Data.InfoID);
                currentSkin.Equip();
                // Blinking now targets the new skin's materials instead of the previous ones.
                playerMaterials = currentSkin.SkinMaterials;

                if (!supressEventCall) { SkinChanged?.Invoke(currentSkin); }

                // The melee weapon is moved to the new skin's hand bone, so a skin change keeps it
                // in hand. A range weapon is not moved here.
                if (currentMeleeWeapon != null)
                {
                    currentMeleeWeapon.transform.SetParent(currentSkin.HandBone);
                    currentMeleeWeapon.CorrectHandPosition();
                }
            }
        }

        /// <summary>
        /// Rebuilds the melee slot from equipment data. The slot stays empty when PlayerDataManager
        /// does not exist or no melee weapon is equipped.
        /// </summary>
        public void EquipWeapon()
        {
            if (currentMeleeWeapon != null) { UnequipWeapons(); }
            
            Equipment currentWeapon = ManagerSingleton<PlayerDataManager>.IsInstantiated
                ? ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.CurrentMeleeWeapon
                : null;

            if (currentWeapon != null) { EquipMeleeWeapon(currentWeapon.Data.InfoID); }
        }
        
        public void EquipMeleeWeapon(int id)
        {
            // Overwrites the slot even when no weapon has the id, leaving it null. The previous
            // weapon is not unequipped here, so callers clear it first. currentSkin must be set
            // before a match is parented.
            currentMeleeWeapon = weapons.FirstOrDefault(weapon => weapon.EquipmentData.InfoID == id);

            Debug.Log("<color=green>Weapon equiped call</color>");

            if (currentMeleeWeapon != null)
            {
                Debug.Log($"<color=green>{currentMeleeWeapon.name} equiped</color>");
                currentMeleeWeapon.Equip();
                currentMeleeWeapon.transform.SetParent(currentSkin.HandBone);
                currentMeleeWeapon.CorrectHandPosition();
            }
        }
        
        public void EquipRangeWeapon(int id)
        {
            // Same lookup as the melee slot, but the weapon goes to the back bone. The previous
            // range weapon is not unequipped here.
            currentRangeWeapon = weapons.FirstOrDefault(weapon => weapon.EquipmentData.InfoID == id);
            Debug.Log("<color=green>Weapon equiped call</color>");
            
            if (currentRangeWeapon != null)
            {
                Debug.Log($"<color=green>{currentRangeWeapon.name} equiped</color>");
                currentRangeWeapon.Equip();
                currentRangeWeapon.transform.SetParent(currentSkin.BackBone);
                currentRangeWeapon.CorrectBackPosition();
            }
        }

        public void UnequipRangeWeapon()
        {
            if (currentRangeWeapon != null)
            {
                Debug.Log($"<color=red>{currentRangeWeapon.name} UNequiped</color>");
                currentRangeWeapon.Uneqiup();
                currentRangeWeapon = null;
            }
        }

        /// <summary>
        /// Clears only the melee slot. The range slot is cleared by UnequipRangeWeapon.
        /// </summary>
        public void UnequipWeapons()
        {
            Debug.Log("<color=red>Weapon UNequiped call</color>");
            
            if (currentMeleeWeapon != null)
            {
                Debug.Log($"<color=red>{currentMeleeWeapon.name} UNequiped</color>");
                currentMeleeWeapon.Uneqiup();
                currentMeleeWeapon = null;
            }
        }

        /// <summary>
        /// True puts melee in the hand and range on the back; false does the reverse. Empty slots
        /// are skipped. currentSkin must be set.
        /// </summary>
        public void SwapWeaponPositions(bool isMeleeInHands)
        {
            if (isMeleeInHands)
            {
                if (currentMeleeWeapon != null)
                {
                    currentMeleeWeapon.transform.SetParent(currentSkin.HandBone);
                    currentMeleeWeapon.CorrectHandPosition();
                }
                if (currentRangeWeapon != null)
                {
                    currentRangeWeapon.transform.SetParent(currentSkin.BackBone);
                    currentRangeWeapon.CorrectBackPosition();
                }
            }
            else
            {
                if (currentRangeWeapon != null)
                {
                    currentRangeWeapon.transform.SetParent(currentSkin.HandBone);
                    currentRangeWeapon.CorrectHandPosition();
                }
                if (currentMeleeWeapon != null)
                {
                    currentMeleeWeapon.transform.SetParent(currentSkin.BackBone);
                    currentMeleeWeapon.CorrectBackPosition();
                }
            }
        }

        /// <summary>
        /// Lanes -1, 0 and 1 are added or removed one by one, so each call replaces the whole
        /// blocker state. Jump and slide blocks are replaced too, defaulting to false.
        /// </summary>
        public void SetTrackBlockers(bool blockLeft, bool blockMid, bool blockRight, bool blockJump = false,
            bool blockSlide = false)
        {
            
            if (blockLeft) { blockedTracks.Add(-1); }
            else { blockedTracks.Remove(-1); }

            if (blockMid) { blockedTracks.Add(0); }
            else { blockedTracks.Remove(0); }

            if (blockRight) { blockedTracks.Add(1); }
            else { blockedTracks.Remove(1); }

            slideBlocked = blockSlide;
            jumpBlocked = blockJump;

            // Moves the character off a lane that has just become blocked.
            FixCurrenTruck();
        }

        public void StartRunning()
        {
            // StartedRunning fires at once, but IsRunning becomes true only after runningDelay, so
            // input and movement wait for the delay.
            Invoke(nameof(StartRunDelayed), runningDelay);
            currentRunningDistance = 0f;
            StartedRunning?.Invoke();
        }

        private void StartRunDelayed()
        {
            IsRunning = true;
        }

        public void StopRunning()
        {
            IsRunning = false;
            // The after-swipe coroutine is stopped before it can reset the camera and flag, so
            // both are reset here.
            if (swipeCoroutine != null) { StopCoroutine(swipeCoroutine); }

            if (isPerfomingAfterSwipeHit)
            {
                CameraController.ResetHeight();
                isPerfomingAfterSwipeHit = false;
            }

            StoppedRunning?.Invoke();
        }

        /// <summary>
        /// Only changes currentTrack; PerformMovement eases the character into the lane over the
        /// next frames. Moving right from lane 1 clamps to 1, so nothing changes and no event
        /// fires.
        /// </summary>
        public void MoveToSide(SideDirection sideDirection)
        {
            if (!IsRunning || isPerfomingAfterSwipeHit) { return; }

            int direction = (sideDirection == SideDirection.Left) ? -1 : 1;
            var newTrack = Mathf.Clamp(currentTrack + direction, -1, 1);

            bool roadBlockersFine = true;
            
            if (blockSideMoveOnEnviorment)
            {
                // Aims diagonally along the path covered while shifting one lane. With
                // CurrentSpeed 12, horizontalSpeed 6 and width 2, the ray is (±1 right + 2
                // forward) * 2.
                var ray = transform.right * direction + transform.forward * (CurrentSpeed / horizontalSpeed);
                ray *= GameManager.CurrentTrackWidth;
                var envFine = !Physics.Raycast(transform.position + Vector3.up, ray.normalized, ray.magnitude,
                    enviormentLayerMask);
                Debug.DrawRay(transform.position + Vector3.up, ray, envFine ? Color.green : Color.red, 1f);

                // A second, straight sideways ray one lane wide, half a unit up, checks for
                // obstacles beside the character.
                var obsFine = !Physics.Raycast(transform.position + Vector3.up / 2, transform.right * direction,
                    GameManager.CurrentTrackWidth, obstacleLayerMask);
                Debug.DrawRay(transform.position + Vector3.up / 2, transform.right * direction * GameManager.CurrentTrackWidth,
                    obsFine ? Color.green : Color.red, 1f);
                roadBlockersFine = envFine && obsFine;
            }

            if (!blockedTracks.Contains(newTrack) && roadBlockersFine)
            {
                // LastSwitchedDirection changes only on a real lane change.
                if (currentTrack != newTrack) { LastSwitchedDirection = sideDirection; }
                var previousTrack = currentTrack;
                currentTrack = newTrack;

                // The after-swipe check runs only on an actual lane change, after currentTrack
                // holds the new lane.
                if (previousTrack > newTrack)
                {
                    MovedLeft?.Invoke();
                    PerformAfterSwipeAction(sideDirection);
                }

                if (previousTrack < newTrack)
                {
                    MovedRight?.Invoke();
                    PerformAfterSwipeAction(sideDirection);
                }
            }
        }

        /// <summary>
        /// Sets isJumpingFrame, which ApplyGravity turns into launch speed on the next grounded
        /// frame. A jump while sliding ends the slide and restores the collider first.
        /// </summary>
        public void Jump()
        {
            if (!IsRunning || jumpBlocked) { return; }

            if (IsSliding)
            {
                StopCoroutine(slidingCoroutine);
                OnSlidingStop();
            }

            if (!IsJumping)
            {
                IsJumping = true;
                isJumpingFrame = true;
                Jumped?.Invoke();
            }
        }

        /// <summary>
        /// In mid-air the first call pushes the character down and queues a slide for landing;
        /// repeats in the air do nothing. On the ground it starts a slide. While already sliding it
        /// restarts the slide timer, which extends the slide.
        /// </summary>
        public void Slide()
        {
            if (!IsRunning || slideBlocked) { return; }

            if (IsJumping && !isSlidingExpected)
            {
                verticalSpeed = slideDuringJumpAdditionSpeed;
                isSlidingExpected = true;
            }
            else if (!IsSliding)
            {
                slidingStartTime = Time.time;
                Slided?.Invoke();
                slidingCoroutine = StartCoroutine(SlidingAction());
            }
            else { slidingStartTime = Time.time; }
        }
        
        
        /// <summary>
        /// Weak removes one life. Deadly sets lives to 0 and first switches to the invincible
        /// collision mask, so environment collisions stop. The NumberOfLives setter then raises
        /// DamageTaken only while running. Any other value throws.
        /// </summary>
        public void TakeDamage(DamageType damageType, bool ignoreInvicibility = false)
        {
            if (isInvicible && !ignoreInvicibility) { return; }

            switch (damageType)
            {
                case DamageType.Weak:
                    NumberOfLives -= 1;
                    break;
                case DamageType.Deadly:
                    SetObstacleCollisionMask(true, true);
                    NumberOfLives = 0;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(damageType), damageType, null);
            }
            
            onHit.Invoke();
            Debug.LogWarning($"Damage taken. Lives: {numberOfLives}");
        }

        /// <summary>
        /// Restarting cancels the running invincibility, so the new duration replaces the old one
        /// rather than adding to it.
        /// </summary>
        public void StartInvincibility(float duration, Color color, bool isShieldEffect = false)
        {
            if (invincibilityCoroutine != null) { StopCoroutine(invincibilityCoroutine); }

            if (isShieldEffect) { RunnerEffects.ActivateShieldEffect(true); }

            invincibilityCoroutine = StartCoroutine(BeginInvincible(duration, color));
        }

        public void ShootingChanged(bool newState)
        {
            if (newState) { ShootingStarted?.Invoke(); }
            else { ShootingFinished?.Invoke(); }
        }

        #endregion

        /// <summary>
        /// setInvincible true ignores environment collisions and enables trigger-layer contact;
        /// false does the reverse. An unforced restore is skipped while invincible or inside any
        /// obstacle, so collisions come back only once both have ended.
        /// </summary>
        private void SetObstacleCollisionMask(bool setInvincible, bool forceAction = false)
        {
            if (!forceAction && !setInvincible)
            {
                if (isInvicible || EnteredObstacles.Count > 0) { return; }
            }

            // Turns a single-layer mask into its index. A mask value of 256 gives log2 = 8, so
            // layer 8.
            int enviormentLayerIndex = Mathf.RoundToInt(Mathf.Log(enviormentLayer.value, 2));
            int enviormentTriggerLayerIndex = Mathf.RoundToInt(Mathf.Log(enviormentTriggerLayer.value, 2));

            if (setInvincible)
            {
                Physics.IgnoreLayerCollision(gameObject.layer, enviormentLayerIndex, true);
                Physics.IgnoreLayerCollision(gameObject.layer, enviormentTriggerLayerIndex, false);
            }
            else
            {
                Physics.IgnoreLayerCollision(gameObject.layer, enviormentLayerIndex, false);
                Physics.IgnoreLayerCollision(gameObject.layer, enviormentTriggerLayerIndex, true);
            }
        }

        private void UpdateCurrentChunk()
        {
            // Looks up to 30 units down and takes the Chunk from the hit object or one of its
            // parents.
            if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 30f, groundLayerMask))
            {
                Chunk chunk = hit.transform.GetComponentInParent<Chunk>();
                if (chunk != null) { CurrentChunk = chunk; }
            }
        }

        /// <summary>
        /// Moves forward along the chunk's direction at CurrentSpeed, scaled by slidingSpeedCoef
        /// while sliding. It also steps sideways toward the lane offset at up to horizontalSpeed
        /// per second. Without a chunk it uses the transform's axes and a zero start offset.
        /// </summary>
        private void PerformMovement()
        {
            float directionSpeed = runningSpeed;

            if (IsSliding) { directionSpeed *= slidingSpeedCoef; }

            Vector3 forwardDir = (CurrentChunk != null) ? CurrentChunk.ForwardDirectionNormalized : transform.forward;
            Vector3 rightDir = (CurrentChunk != null) ? CurrentChunk.RightDirectionNormalized : transform.right;

            Vector3 movement = forwardDir * directionSpeed * speedCoefficient * Time.deltaTime;

            Vector3 curTransfromVector = transform.position.ResetY();
            // Offset from the chunk's start–end line, given by NormalVectorToLine. It is compared
            // with trackVector, the target offset for the current lane.
            Vector3 vectorOnChunk = (CurrentChunk != null)
                ? MathFunctions.NormalVectorToLine(curTransfromVector, CurrentChunk.StartGlobalPosition,
                    CurrentChunk.EndGlobalPosition)
                : Vector3.zero;
            Vector3 trackVector = ((CurrentChunk != null) ? CurrentChunk.TrackWidth : GameManager.CurrentTrackWidth) * currentTrack * rightDir;

            // This frame's sideways step: the offset moved toward the lane target by at most
            // horizontalSpeed * deltaTime, minus the current offset, with height removed.
            Vector3 swipeMovement = MathFunctions
                                        .ResetY(Vector3.MoveTowards(vectorOnChunk, trackVector,
                                            horizontalSpeed * Time.deltaTime)) - MathFunctions.ResetY(vectorOnChunk);

            // Any step over 0.01 counts as swiping and restarts the IsAfterSwipe window.
            if (swipeMovement.magnitude > 0.01f)
            {
                IsSwiping = true;
                afterSwipeStartTime = Time.time;
            }
            else { IsSwiping = false; }

            // The sideways step is dropped during the after-swipe arc, which moves the character
            // sideways itself.
            characterController.Move(movement + (isPerfomingAfterSwipeHit ? Vector3.zero : swipeMovement));
            GameManager.GameStatistics.DistancePassed(movement.magnitude);
        }

        /// <summary>
        /// Runs its own vertical speed instead of physics. Landing resets speed; a pending jump
        /// sets launch speed; in the air gravity is scaled by speedCoefficient and, during jumps,
        /// by the up or down curve.
        /// </summary>
        private void ApplyGravity()
        {
            bool unscaledTime = false;
            if (IsGrounded)
            {
                verticalSpeed = 0f;
                if (isJumpingFrame)
                {
                    // Launch speed sqrt(2 h g) scaled by speedCoefficient. With jumpHeight 2,
                    // gravity -9.81 and coefficient 1, it is sqrt(39.24) ≈ 6.26.
                    verticalSpeed = Mathf.Sqrt(Mathf.Abs(2f * jumpHeight * Physics.gravity.y * speedCoefficient));

                    currentJumpTime = 0;
                    isJumpingFrame = false;

                    startJumpHeight = transform.position.y;
                    jumpDebuged = false;

                    // Makes the launch frame use unscaledDeltaTime for the move below instead of
                    // deltaTime.
                    unscaledTime = true;

                    if (IsRunning) { CameraController.SetHeight(); }
                }
                else
                {
                    IsJumping = false;
                    // Airtime over 0.1 s counts as a landing, which plays dust and resets the
                    // camera. Shorter gaps, like small bumps, do not.
                    if (currentJumpTime > 0.1f && IsRunning)
                    {
                        RunnerEffects.PlayDustEffect();
                        if (IsRunning) { CameraController.ResetHeight(); }
                    }

                    currentJumpTime = 0;
                }

                // Runs the slide queued by a mid-air Slide call once the character lands.
                if (isSlidingExpected)
                {
                    isSlidingExpected = false;
                    Slide();
                }
            }
            else
            {
                currentJumpTime += Time.deltaTime;

                // The first frame with downward speed marks the apex. Its time is stored for the
                // down curve, once per jump.
                if (verticalSpeed < 0f && !jumpDebuged)
                {
                    Debug.Log(
                        $"Performed jump for height <color=yellow>{transform.position.y - startJumpHeight}</color> at time <color=yellow>{currentJumpTime}</color>");
                    jumpDebuged = true;

                    currentJumpUpDuration = currentJumpTime;
                }

                if (IsJumping)
                {
                    // The rising curve uses time since launch over jumpDuration. The falling curve
                    // uses time since the apex over jumpDownDuration.
                    verticalSpeed += ((verticalSpeed > 0)
                                         ? jumpUpCurve.Evaluate(currentJumpTime / jumpDuration)
                                         : jumpDownCurve.Evaluate((currentJumpTime - currentJumpUpDuration) / jumpDownDuration)) *
                                     Physics.gravity.y * Time.deltaTime * speedCoefficient;
                }
                else { verticalSpeed += Physics.gravity.y * Time.deltaTime * speedCoefficient; }
            }

            Vector3 verticalMovement = Vector3.up * verticalSpeed * (unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            characterController.Move(verticalMovement);
        }

        /// <summary>
        /// Shrinks both colliders to height 0.4 centered at 0.4 up. It then waits until
        /// slidingDuration has passed since slidingStartTime, which Slide can push later.
        /// </summary>
        private IEnumerator SlidingAction()
        {
            IsSliding = true;

            // Heights are saved on every slide start, so OnSlidingStop restores what was there
            // before this slide.
            colliderDefaultHeight = attachedCollider.height;
            characterDefaultHeight = characterController.height;

            attachedCollider.height = 0.4f;
            characterController.height = 0.4f;

            attachedCollider.center = new Vector3(0f, 0.4f, 0f);
            characterController.center = new Vector3(0f, 0.4f, 0f);

            while (Time.time < slidingStartTime + slidingDuration) { yield return new WaitForEndOfFrame(); }

            OnSlidingStop();
        }

        private void OnSlidingStop()
        {
            attachedCollider.height = colliderDefaultHeight;
            characterController.height = characterDefaultHeight;

            // The center is set to one unit up rather than to a saved value.
            attachedCollider.center = Vector3.up;
            characterController.center = Vector3.up;

            IsSliding = false;
        }

        /// <summary>
        /// After a lane change, finds the closest enemy in the new lane of the current chunk. If it
        /// is within reach and the height limits, starts the arc onto it. Reach is
        /// min(afterSwipeHitMaxDuration * CurrentSpeed, afterSwipeHitMaxDistance); with 0.5 s,
        /// speed 12 and a cap of 8, that is 6.
        /// </summary>
        private void PerformAfterSwipeAction(SideDirection sideDirection)
        {
            if (!checkEnemyAfterSwipe) { return; }

            int direction = (sideDirection == SideDirection.Left) ? -1 : 1;
            float distance = Mathf.Min(afterSwipeHitMaxDuration * CurrentSpeed, afterSwipeHitMaxDistance);

            Props.Enemies.Enemy closest = CurrentChunk.ClosestEnemy(transform, currentTrack);
            if (closest != null)
            {
                float heightDifference = closest.transform.position.y - transform.position.y;
                // One unit is taken off the center distance, and the arc lasts zombieDistance /
                // CurrentSpeed seconds.
                float zombieDistance = Vector3.Distance(closest.transform.position, transform.position) - 1f;
                if (Mathf.Abs(closest.CurrentTrack - CurrentTrack) < 0.1f && zombieDistance < distance)
                {
                    if (ignoreHeightDifference || (heightDifference < upMaxHeightDifference && heightDifference > -downMaxHeightDifference))
                    {
                        Vector3 startPoint = CurrentChunk != null
                            ? MathFunctions.NormalVectorToLine(transform.position.ResetY(), CurrentChunk.StartGlobalPosition,
                                CurrentChunk.EndGlobalPosition)
                            : Vector3.zero;
                        Vector3 endPoint = CurrentChunk != null
                            ? MathFunctions.NormalVectorToLine(closest.transform.position.ResetY(), CurrentChunk.StartGlobalPosition,
                                CurrentChunk.EndGlobalPosition)
                            : Vector3.zero;
                        // Signed sideways distance between the two line offsets, negative for a
                        // left swipe.
                        float horDist = direction * (endPoint - startPoint).magnitude;

                        swipeCoroutine = StartCoroutine(KillingZombieInFront(zombieDistance / CurrentSpeed, horDist, heightDifference));
                    }
                }
            }
        }

        /// <summary>
        /// Each frame the height step is the target height minus the height already gained, so
        /// errors do not build up. The target is the curve arc plus a straight blend toward
        /// heightDifference. Sideways speed is sideShift / timeToImpact, which must be positive.
        /// The flag set here stops gravity and lane steps until the arc ends.
        /// </summary>
        private IEnumerator KillingZombieInFront(float timeToImpact, float sideShift, float heightDifference)
        {
            isPerfomingAfterSwipeHit = true;
            float currentTime = 0f;
            float horizontalAfterSwipeSpeed = sideShift / timeToImpact;
            float currentMaxHeight = afterSwipeHitMaxHeight * afterSwipeHitMaxHeightCurve.Evaluate(timeToImpact / afterSwipeHitMaxDuration);

            float startingHeight = transform.position.y;

            CameraController.SetHeight();
            EnemyAfterSwipeJumpHit?.Invoke(timeToImpact);
            
            while (currentTime < timeToImpact)
            {
                float currentHeightMovement = currentMaxHeight * afterSwipeHitHeighttCurve.Evaluate(currentTime / timeToImpact) +
                                              (heightDifference * currentTime / timeToImpact) - (transform.position.y - startingHeight);
                float currentSwipeMovement = horizontalAfterSwipeSpeed * Time.deltaTime;
                characterController.Move(currentSwipeMovement * transform.right + currentHeightMovement * Vector3.up);
                currentTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            CameraController.ResetHeight();

            isPerfomingAfterSwipeHit = false;
        }

        /// <summary>
        /// Deactivates the booster after the delay. Initialize stops these coroutines on a full
        /// reset.
        /// </summary>
        private IEnumerator DeactivationCourutine(Booster booster, float duration)
        {
            yield return new WaitForSeconds(duration);
            booster.Deactivate(this);
        }

        /// <summary>
        /// Reached through DamageTaken after each drop in lives. At zero or below, Died fires only
        /// once per life cycle because of isDead, which Initialize clears. Otherwise it grants
        /// invincibility and shakes the camera.
        /// </summary>
        private void OnDamageTaken()
        {
            if (NumberOfLives <= 0)
            {
                if (!isDead)
                {
                    isDead = true;
                    Died?.Invoke();
                }

                Debug.Log("<color=red>Player is dead</color>", this);
            }
            else
            {
                StartInvincibility(invicibilityDuration, Color.white);
                attachedCameraController.Shake();
            }
        }

        /// <summary>
        /// Walks right to the first free lane, stopping at 1, then left, stopping at -1. With {0,
        /// 1} blocked and lane 0, it goes to 1 and then back to -1. When all three lanes are
        /// blocked, the lane is left as is.
        /// </summary>
        private void FixCurrenTruck()
        {
            if (blockedTracks.Count == 3) { return; }

            int track = currentTrack;

            while (blockedTracks.Contains(currentTrack) && currentTrack != 1)
            {
                if (currentTrack != 1) { currentTrack++; }
            }

            while (blockedTracks.Contains(currentTrack) && currentTrack != -1)
            {
                if (currentTrack != -1) { currentTrack--; }
            }

            Debug.Log($"Moved from truck <color=green>{track}</color> to <color=green>{currentTrack}</color>");
        }

        /// <summary>
        /// Switches to the invincible mask, then alternates the blink value on for blinkingDuration
        /// and off for blinkingTimeout, adding each wait until duration is reached. With duration
        /// 2, on 0.2 and off 0.3, that is eight waits totalling 2.0 s. The final restore is
        /// unforced, so collisions return only when no obstacle is entered.
        /// </summary>
        private IEnumerator BeginInvincible(float duration, Color color)
        {
            IsInvincible = true;
            SetObstacleCollisionMask(true);
            float currentBlinkingTime = 0f;
            bool isBlinking = true;

            foreach (Material material in playerMaterials)
            {
                // The blink color is written by its shader property name, while the on/off value
                // below uses the cached id.
                if (material != null) { material.SetColor("_BlinkingColor", color); }
            }

            while (currentBlinkingTime < duration)
            {
                foreach (Material material in playerMaterials)
                {
                    if (material != null) { material.SetFloat(blinkPropertyID, isBlinking ? blinkingValue : 0f); }
                }

                float waitTime = isBlinking ? blinkingDuration : blinkingTimeout;
                yield return new WaitForSeconds(waitTime);
                isBlinking = !isBlinking;
                currentBlinkingTime += waitTime;
            }

            foreach (Material material in playerMaterials)
            {
                if (material != null) { material.SetFloat(blinkPropertyID, 0f); }
            }

            IsInvincible = false;
            SetObstacleCollisionMask(false);
            RunnerEffects.ActivateShieldEffect(false);
        }

        /// <summary>
        /// Raises BoosterActivated and schedules Deactivate after duration. The coroutine is kept
        /// so a full Initialize can stop it early.
        /// </summary>
        public void DeactivateBoosterByTime(Booster booster, float duration)
        {
            BoosterActivated?.Invoke(booster, duration);
            activeBoostersCoroutines.Add(StartCoroutine(DeactivationCourutine(booster, duration)));
        }

        /// <summary>
        /// Each exit tries to restore environment collisions, which succeeds only after the last
        /// obstacle is left and no invincibility is running.
        /// </summary>
        public void OnObstacleContact(VolumetricObstacle obstacle, bool isEntered)
        {
            if (isEntered) { EnteredObstacles.Add(obstacle); }
            else { EnteredObstacles.Remove(obstacle); }

            SetObstacleCollisionMask(false);
        }

        public enum DamageType
        {
            Weak,
            Deadly
        }

        public enum SideDirection
        {
            Left,
            Right
        }

        #region Private variables

        private int numberOfLives;
        private int maxNumberOfLives;
        private int collectedCoins;

        private Coroutine invincibilityCoroutine;
        private bool isInvicible;
        private bool isPerfomingAfterSwipeHit;

        /// <summary>
        /// Lane index from -1 to 1, kept off blocked lanes by FixCurrenTruck.
        /// </summary>
        private int currentTrack;
        private float verticalSpeed;
        /// <summary>
        /// Set by Jump and cleared by ApplyGravity on the next grounded frame, when the launch
        /// speed is applied.
        /// </summary>
        private bool isJumpingFrame;

        /// <summary>
        /// Set by a mid-air Slide; ApplyGravity turns it into a real slide on landing.
        /// </summary>
        private bool isSlidingExpected;

        private float currentRunningDistance;

        private bool slideBlocked;
        private bool jumpBlocked;
        private bool isDead;
        /// <summary>
        /// Forward and gravity scale from difficulty, recomputed in Update.
        /// </summary>
        private float speedCoefficient;

        private float currentJumpTime;
        /// <summary>
        /// Seconds from launch to apex for the current jump, used to start the down curve at zero.
        /// </summary>
        private float currentJumpUpDuration;

        private float afterSwipeStartTime;

        /// <summary>
        /// Blocked lane indices, only ever -1, 0 and 1.
        /// </summary>
        private HashSet<int> blockedTracks;

        private Skin currentSkin;
        private Weapon currentMeleeWeapon;
        private Weapon currentRangeWeapon;
        private List<Coroutine> activeBoostersCoroutines;
        private Coroutine swipeCoroutine;
        private Coroutine slidingCoroutine;
        private float slidingStartTime;
        private float startJumpHeight;
        private bool jumpDebuged;
        private float colliderDefaultHeight;
        private float characterDefaultHeight;

        #endregion
    }
}
