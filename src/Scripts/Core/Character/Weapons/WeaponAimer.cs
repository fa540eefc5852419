/*
 * While active, turns each touch into a shot that kills the nearest current enemy passing the look
 * check, provided it is within maxHitDistance. SetActiveState switches the runner between shooting
 * and normal mode by setting the shooting flag, equipping or unequipping the range weapon and
 * swapping weapon positions.
 */
using System;
using System.Linq;
using Synovik.Core.Camera;
using Synovik.Core.Props.Enemies;
using PG.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class WeaponAimer : MonoBehaviour
    {
        #region attached components

        [Header("Attached components")]
        [SerializeField] private RunnerCharacter baseRunner;

        #endregion
        
        #region attributes

        [Header("Attributes")]
        [SerializeField] private float maxHitDistance;

        #endregion

        #region active state

        public bool ActiveState { get; private set; }

        public event Action OnSetActiveState;

        #endregion

        #region system methods

        private void Start()
        {
            TouchDetector.TouchDetected += OnInputRecieved;
        }

        private void OnDestroy()
        {
            TouchDetector.TouchDetected -= OnInputRecieved;
        }


        #endregion

        #region turning state on/off
        
        /// <summary>
        /// weaponID is used only when enabling; SwapWeaponPositions receives the inverse of
        /// newState.
        /// </summary>
        public void SetActiveState(bool newState, int weaponID = 0)
        {
            ActiveState = newState;
            
            baseRunner.ShootingChanged(newState);

            if (newState)
                baseRunner.EquipRangeWeapon(weaponID);
            else
                baseRunner.UnequipRangeWeapon();
            baseRunner.SwapWeaponPositions(!newState);
            
            // Listeners hear only about activation, never about deactivation.
            if(newState)
                OnSetActiveState?.Invoke();
        }

        #endregion
        
        #region user input
        
        private void OnInputRecieved(Vector2 screenPos)
        {
            if(!ActiveState)
                return;
            
            // Enemies are filtered with IsLookingAt from this aimer's transform, but distances are
            // measured from the runner's position.
            var enemyCanBeShot =  GameManager.WorldGenerator.CurrentEnemies
                .Where(enemy => transform.IsLookingAt(enemy.transform, 90));
            
            Enemy closestEnemy = null;
            // Starting at infinity lets the first candidate always win.
            var currentClosestDistance = float.PositiveInfinity;

            foreach (var enemy in enemyCanBeShot)
            {
                var currentDistance = Vector3.Distance(baseRunner.transform.position, enemy.transform.position);
                
                if (currentDistance < currentClosestDistance)
                {
                    closestEnemy = enemy;
                    currentClosestDistance = currentDistance;
                }
            }

            // Only the nearest enemy is tested; for example, with maxHitDistance 20 and the
            // nearest enemy at 25, nothing is killed.
            if (closestEnemy != null &&
                Vector3.Distance(baseRunner.transform.position, closestEnemy.transform.position) < maxHitDistance)
            {
                closestEnemy.Kill();
            }
        }

        #endregion
    }
}
