/*
 * Ranged weapon with a limited, clamped ammo count that reports every change through
 * AmountOfBulletsChanged. Equipping refills ammo to the default and clears the shooting guard.
 * Shoot runs a timed sequence guarded by isShooting. The sequence turns shooting on, swaps weapon
 * positions, fires up to bulletsPerShot bullets spaced by shotDelay, turns shooting off, then
 * swaps back. MakeShot only toggles the shooting state around one shotDelay; it neither spawns
 * bullets nor spends ammo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Synovik.Core.Character.Boosters;
using Synovik.Core.Props.Enemies;
using PG.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class RangeWeapon : Weapon
    {
        #region attributes

        [SerializeField] private float hideMeleeDelay = 0.2f;
        [SerializeField] private float preShotDelay = 0.2f;
        [SerializeField] private float hideRangeDelay = 0.2f;
        [SerializeField] private float afterShotDelay = 0.2f;
        [SerializeField] private int bulletsPerShot = 1;
        [SerializeField] private float shotDelay = 0.1f;

        [SerializeField] private Booster bulletBooster;

        [SerializeField] private Bullet bullet;

        [SerializeField] private int defaultNumberOfBullets;
        /// <summary>
        /// The same value serves as the cap and as the refill on equip.
        /// </summary>
        public int MaxAvailableAmmo => defaultNumberOfBullets;

        [SerializeField] private Sprite _bulletIcon;

        #endregion

        #region properties
        
        public int AvailableAmmo { get; private set; }
        public Sprite BulletIcon => _bulletIcon;

        /// <summary>
        /// Also false while the player is not running, so Shoot is ignored then.
        /// </summary>
        public bool CanShoot => AvailableAmmo > 0 && GameManager.PlayerCharacter.IsRunning;

        #endregion
        
        #region events

        public event Action AmountOfBulletsChanged; 
        #endregion

        #region public methods
        
        public void AddBullets(int amount)
        {
            // Clamped to 0..MaxAvailableAmmo; for example, 8 + 5 with a maximum of 10 gives 10.
            // The event fires even when the value is unchanged.
            AvailableAmmo = Mathf.Clamp(AvailableAmmo + amount, 0, MaxAvailableAmmo);
            AmountOfBulletsChanged?.Invoke();
        }
        
        public void AddBullets()
        {
            // Adds half the maximum with integer division, so a maximum of 7 adds 3.
            AddBullets(MaxAvailableAmmo / 2);
        }

        #endregion

        #region logic

        protected override void OnEquip()
        {
            AvailableAmmo = defaultNumberOfBullets;
            AmountOfBulletsChanged?.Invoke();

            // Resetting the guard lets Shoot start right after equipping, even if an earlier
            // sequence has not reached its end.
            isShooting = false;
        }

        protected override void OnUnequip()
        {
        }
        
        /// <summary>
        /// Ignored when there is no ammo, when the player is not running, or while a sequence is in
        /// progress.
        /// </summary>
        protected virtual void Shoot()
        {
            if (CanShoot && !isShooting)
                StartCoroutine(ShootCoroutine());
        }

        /// <summary>
        /// Not checked against ammo or isShooting, so overlapping calls each switch ShootingChanged
        /// on and off.
        /// </summary>
        public void MakeShot()
        {
            StartCoroutine(NewShotCoroutine());
        }
        
        IEnumerator NewShotCoroutine()
        {
            GameManager.PlayerCharacter.ShootingChanged(true);

            yield return new WaitForSeconds(shotDelay);
            
            GameManager.PlayerCharacter.ShootingChanged(false);
        }

        /// <summary>
        /// Set at the start of ShootCoroutine and cleared only after the weapon is swapped back, so
        /// sequences never overlap.
        /// </summary>
        private bool isShooting;

        IEnumerator ShootCoroutine()
        {
            isShooting = true;
            GameManager.PlayerCharacter.ShootingChanged(true);

            yield return new WaitForSeconds(hideMeleeDelay);
            
            GameManager.PlayerCharacter.SwapWeaponPositions(false);

            // preShotDelay counts from the start of the sequence, so only the remainder is waited
            // here. For example, 0.5 and 0.2 wait 0.3 more.
            yield return new WaitForSeconds(preShotDelay - hideMeleeDelay);

            // Fires no more than the remaining ammo; for example, 3 per shot with 2 left fires 2.
            int shootCount = Mathf.Min(bulletsPerShot, AvailableAmmo);
            for (var s = 0; s < shootCount; s++)
            {
                // Each bullet spawns at this weapon's current position.
                bullet.Spawn(transform.position);
                AvailableAmmo--;
                AmountOfBulletsChanged?.Invoke();
                // The wait also follows the last bullet, so shooting turns off shotDelay after the
                // final spawn.
                yield return new WaitForSeconds(shotDelay);
            }
            GameManager.PlayerCharacter.ShootingChanged(false);
            
            yield return new WaitForSeconds(hideRangeDelay);
            
            GameManager.PlayerCharacter.SwapWeaponPositions(true);
            
            isShooting = false;
        }

        #endregion
    }

}
