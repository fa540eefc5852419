/*
 * Weapon whose activation starts player invincibility for invincibilityDuration, tinted
 * invincibilityColor, before running the base activation.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class FryingPan : Weapon
    {
        [SerializeField] private float invincibilityDuration;
        [SerializeField] private Color invincibilityColor;

        
        protected override void OnActivate()
        {
            GameManager.PlayerCharacter.StartInvincibility(invincibilityDuration, invincibilityColor, true);
            
            base.OnActivate();
        }

    }
}
