/*
 * Booster that starts player invincibility, tinted green, for its configured Duration. Its
 * deactivation hook is empty, so the end depends on the duration passed to that call.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "ShieldBooster",menuName = "Synovik/Boosters/Shield")]
    public class ShieldBooster : Booster
    {
        protected override void OnActivation()
        {
            GameManager.PlayerCharacter.StartInvincibility(Duration, Color.green);
        }

        protected override void OnDeactivation()
        {
           
        }
    }
}
