/*
 * Booster that switches the player character's coin magnet on when activated and off when
 * deactivated. GameManager.PlayerCharacter must be set at both moments.
 */
using UnityEngine;

namespace Synovik.Core.Character.Boosters
{
    [CreateAssetMenu(fileName = "CoinMagnet", menuName = "Synovik/Boosters/Magnet")]
    public class CoinMagnet : Booster
    {
        protected override void OnActivation()
        {
            GameManager.PlayerCharacter.CoinMagnet.ActivateMagnet(true);
        }

        protected override void OnDeactivation()
        {
            GameManager.PlayerCharacter.CoinMagnet.ActivateMagnet(false);
        }
    }
}
