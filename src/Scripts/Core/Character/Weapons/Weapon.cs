/*
 * Base weapon component that counts zombie kills while equipped and uses the count for a passive
 * highlight and a touch-triggered activation. Equip activates the GameObject, runs OnEquip (which
 * subscribes to kill events and, when hasHitEffect is set, to hit animation events, then resets
 * the counter and visuals), and subscribes to game stop and touch events. Uneqiup reverses these
 * steps, so each Equip should be paired with one Uneqiup to keep subscriptions balanced.
 * Subclasses share currentZombieCounter and isVisualEnabled. ZombieCounterChanged tells listeners
 * about every increment and reset.
 */
using System;
using Synovik.Core.Camera;
using Synovik.Meta.Equipment;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Synovik.Core.Character.Weapons
{
    public abstract class Weapon : MonoBehaviour
    {
        #region attributes
        
        [SerializeField] private EquipmentInfo equipmentData;
        /// <summary>
        /// Falls back to 0 when no equipment data is assigned.
        /// </summary>
        public int WeaponID => equipmentData == null ? 0 : equipmentData.InfoID;
        public EquipmentInfo EquipmentData => equipmentData;

        #region positions
        
        /// <summary>
        /// These positions are applied as local values, so they are relative to whatever transform
        /// the weapon is parented to at the time.
        /// </summary>
        [Header("In-hand position")]
        [SerializeField] private Vector3 handLocalPosition;
        [SerializeField] private Quaternion handLocalRotation;
        
        [Header("On-back position")]
        [SerializeField] private Vector3 backLocalPosition;
        [SerializeField] private Quaternion backLocalRotation;
        
        #endregion
        #region visual

        [Header("Effects")]
        [SerializeField] private bool hasUICounter;
        public bool HasUiCounter => hasUICounter;

        //passive
        [SerializeField] private bool hasPassiveEffect;
        /// <summary>
        /// If hasPassiveEffect is set and this is 5, the fifth kill plays the highlight once; later
        /// kills do not replay it until ResetVisual clears isVisualEnabled.
        /// </summary>
        [SerializeField] protected int zombieCountToHighlight;
        [SerializeField] private UnityEvent onHighlightEvent;
        [SerializeField] private UnityEvent onDisableEvent;

        //active
        [SerializeField] private bool hasHitEffect;
        [SerializeField] private UnityEvent onHitStartedEffect;
        [SerializeField] private UnityEvent onHitHappenedEffect;
        [SerializeField] private UnityEvent onHitFinishedEffect;
        
        #endregion
        #region activation

        [Header("Activation")]
        [SerializeField] private bool isActivatable;
        /// <summary>
        /// Checked on every touch; with 10, a touch at counter 9 does nothing and a touch at
        /// counter 10 activates.
        /// </summary>
        [SerializeField] protected int zombieCountToActivate;
        public int ZombieCountToActivate => zombieCountToActivate;

        #endregion

        #endregion

        #region data

        public float CurrentZombieCounter => currentZombieCounter;
        protected float currentZombieCounter;

        /// <summary>
        /// Public delegate field, invoked after every increment or reset of the counter.
        /// </summary>
        public System.Action ZombieCounterChanged;

        #endregion

        #region logic

        /// <summary>
        /// OnEquip runs after activation and resets the counter, so every equip starts counting
        /// from zero.
        /// </summary>
        public void Equip()
        {
            gameObject.SetActive(true);

            OnEquip();
            GameManager.GameStopPressed += ResetVisual;
            // Any touch anywhere on screen attempts activation; the touch position is ignored.
            TouchDetector.TouchDetected += OnTouch;
        }

        public void Uneqiup()
        {
            gameObject.SetActive(false);
            
            OnUnequip();
            GameManager.GameStopPressed -= ResetVisual;
            TouchDetector.TouchDetected -= OnTouch;
        }

        /// <summary>
        /// Removes static-event handlers so a destroyed weapon is not called back.
        /// </summary>
        private void OnDestroy()
        {
            GameManager.GameStopPressed -= ResetVisual;
            TouchDetector.TouchDetected -= OnTouch;
        }

        private void OnTouch(Vector2 touchPosition)
        {
            Activate();
        }

        public void CorrectHandPosition()
        {
            transform.localPosition = handLocalPosition;
            transform.localRotation = handLocalRotation;
        }

        public void CorrectBackPosition()
        {
            transform.localPosition = backLocalPosition;
            transform.localRotation = backLocalRotation;
        }

        /// <summary>
        /// Overrides should call the base method to keep the kill and hit subscriptions and the
        /// initial reset.
        /// </summary>
        protected virtual void OnEquip()
        {
            GameManager.GameStatistics.ZombieKilledEvent += OnZombieKilled;
            ResetVisual();
            if (hasHitEffect)
            {
                GameManager.PlayerCharacter.RunnerAnimationController.HitStarted += OnHitStarted;
                GameManager.PlayerCharacter.RunnerAnimationController.HitHappened += OnHitHappened;
                GameManager.PlayerCharacter.RunnerAnimationController.HitFinished += OnHitFinished;
            }
        }
        
        /// <summary>
        /// Hit handlers are removed only if hasHitEffect is still set, matching the check made in
        /// OnEquip.
        /// </summary>
        protected virtual void OnUnequip()
        {
            GameManager.GameStatistics.ZombieKilledEvent -= OnZombieKilled;

            if (hasHitEffect)
            {
                GameManager.PlayerCharacter.RunnerAnimationController.HitStarted -= OnHitStarted;
                GameManager.PlayerCharacter.RunnerAnimationController.HitHappened -= OnHitHappened;
                GameManager.PlayerCharacter.RunnerAnimationController.HitFinished -= OnHitFinished;
            }
        }
        
        /// <summary>
        /// Guards PlayVisual so the highlight fires once per reset cycle.
        /// </summary>
        protected bool isVisualEnabled;

        private void OnZombieKilled()
        {
            currentZombieCounter++;
            ZombieCounterChanged?.Invoke();
            
            if (hasPassiveEffect && currentZombieCounter >= zombieCountToHighlight && !isVisualEnabled)
            {
                PlayVisual();
            }
        }

        private void Activate()
        {
            if (isActivatable && currentZombieCounter >= zombieCountToActivate)
                OnActivate();
        }

        /// <summary>
        /// The base method only clears the counter; overrides add the weapon's effect and call base
        /// to spend the kills.
        /// </summary>
        protected virtual void OnActivate()
        {
            //clean
            currentZombieCounter = 0;
            ZombieCounterChanged?.Invoke();
        }
        
        
        #endregion
        
        #region effects

        #region common effects

        protected void PlayVisual()
        {
            Debug.Log($"Visual started with zombie count {currentZombieCounter}");
            onHighlightEvent.Invoke();
            isVisualEnabled = true;
        }
        
        /// <summary>
        /// Runs on every equip and every game stop, and clears the counter as well as the visuals.
        /// </summary>
        protected virtual void ResetVisual()
        {
            currentZombieCounter = 0;
            ZombieCounterChanged?.Invoke();
            
            onDisableEvent.Invoke();
            isVisualEnabled = false;
        }

        #endregion
        
        #region swinging effects

        /// <summary>
        /// Forwards the runner's hit animation phases to the inspector-assigned effects while
        /// equipped.
        /// </summary>
        private void OnHitStarted()
        {
            onHitStartedEffect.Invoke();
        }

        private void OnHitHappened()
        {
            onHitHappenedEffect.Invoke();
        }

        private void OnHitFinished()
        {
            onHitFinishedEffect.Invoke();
        }
        
        #endregion

        #endregion
    }
}
