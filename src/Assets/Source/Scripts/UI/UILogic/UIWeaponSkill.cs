/*
 * Shows the current melee weapon's icon and a fill bar driven by its zombie counter, and hides
 * itself for weapons without a UI counter. Show subscribes UpdateFill to the weapon's counter
 * event and Hide removes it, so the bar updates only while visible.
 */
using Synovik.Core.Character.Weapons;
using static Synovik.Core.GameManager;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class UIWeaponSkill : ScreenLogicExtension
    {
        [SerializeField] private Image _fill;
        [SerializeField] private Image _icon;

        /// <summary>
        /// Re-read on every access, so each call sees whatever weapon the player holds at that
        /// moment.
        /// </summary>
        private Weapon _weapon => PlayerCharacter.CurrentMeleeWeapon;
        
        public override void Show()
        {
            base.Show();
            gameObject.SetActive(_weapon.HasUiCounter);
            _weapon.ZombieCounterChanged += UpdateFill;
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            if (!_weapon.HasUiCounter)
            {
                gameObject.SetActive(false);
                return;
            }

            _icon.sprite = _weapon.EquipmentData.Icon;
            UpdateFill();
        }

        private void UpdateFill()
        {
            // The fill drains as the counter rises: a counter of 0 gives 1, and a counter equal to
            // ZombieCountToActivate gives 0.
            _fill.fillAmount =
                Mathf.Clamp01(1 - _weapon.CurrentZombieCounter / _weapon.ZombieCountToActivate);
        }

        public override void Hide()
        {
            _weapon.ZombieCounterChanged -= UpdateFill;
            base.Hide();
        }
    }
}
