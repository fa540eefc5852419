/*
 * Shows the current ranged weapon's bullet icon and an "x<ammo>" count, and hides the bullet
 * container when the player holds no ranged weapon. The count follows the weapon's
 * AmountOfBulletsChanged event: it is subscribed in SetupBullets and dropped on Hide. The
 * WeaponAimer's active-state event re-binds the panel and plays its Show animation, while
 * HidePanel also ends the bonus panel's display.
 */
using Synovik.Core;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using UILogic;

namespace Synovik.UI.UILogic
{
	public class UIAmmoPanel : ScreenLogicExtension
	{

        [Header("BulletContainer")]
		[SerializeField] private Image _bulletIcon;
        [SerializeField] private Text _bullets;
        [SerializeField] private GameObject _bulletsContainer;
        [SerializeField] private Animator _anim;

        [Header("Bonus Panel")]

        [SerializeField] private UIPLBonusPanel _bonusPanel;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // ShowPanel runs on every aimer state event and re-binds to whichever weapon is
            // current at that moment.
            GameManager.PlayerCharacter.WeaponAimer.OnSetActiveState += ShowPanel;
        }

        public override void Show()
        {
            SetupBullets();
            base.Show();
        }

        public override void UpdateUI()
        {
            if (GameManager.PlayerCharacter.CurrentRangeWeapon == null) {
                _bulletsContainer.gameObject.SetActive(false);
                return;
            }
            UpdateBulletsAmount();
        }

        void SetupBullets() {
            if (GameManager.PlayerCharacter.CurrentRangeWeapon == null) {
                _bulletsContainer.gameObject.SetActive(false);
                return;
            }

            _bulletIcon.sprite = GameManager.PlayerCharacter.CurrentRangeWeapon.BulletIcon;

            UpdateBulletsAmount();

            // Unsubscribing first keeps a single handler even when Show and ShowPanel both call
            // SetupBullets for the same weapon.
            GameManager.PlayerCharacter.CurrentRangeWeapon.AmountOfBulletsChanged -= UpdateBulletsAmount;
            GameManager.PlayerCharacter.CurrentRangeWeapon.AmountOfBulletsChanged += UpdateBulletsAmount;
        }

        /// <summary>
        /// Reads CurrentRangeWeapon without a null check, so it is only reached through the
        /// null-guarded paths above or through the weapon's own event.
        /// </summary>
        void UpdateBulletsAmount()
        {
            _bullets.text = $"x{GameManager.PlayerCharacter.CurrentRangeWeapon.AvailableAmmo}";
        }

        public override void Hide() {
            if (GameManager.PlayerCharacter.CurrentRangeWeapon == null) {
                _bulletsContainer.gameObject.SetActive(false);
                base.Hide();
                return;
            }
            
            GameManager.PlayerCharacter.CurrentRangeWeapon.AmountOfBulletsChanged -= UpdateBulletsAmount;
            base.Hide();
        }

        public void ShowPanel() {
            SetupBullets();
            // SetupBullets hides the container when there is no weapon but never shows it, so
            // visibility is set here.
            _bulletsContainer.gameObject.SetActive(GameManager.PlayerCharacter.CurrentRangeWeapon != null);
            _anim.Play("Show");
        }
        public void HidePanel() {
            _bulletsContainer.gameObject.SetActive(false);
            _bonusPanel.EndShow();
        }
	}
}
