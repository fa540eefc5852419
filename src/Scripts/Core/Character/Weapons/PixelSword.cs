/*
 * Weapon whose activation calls Kill on each enemy in the world generator's current list, then
 * runs the base activation.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class PixelSword : Weapon
    {
        protected override void OnActivate()
        {
            //deactivaete all emenies
            foreach (var enemy in GameManager.WorldGenerator.CurrentEnemies)
            {
                enemy.Kill();
            }
            
            base.OnActivate();
        }
    }

}
