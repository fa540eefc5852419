/*
 * Weapon whose activation calls Freeze on each enemy in the world generator's current list, then
 * runs the base activation.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Lollipop : Weapon
    {
        protected override void OnActivate()
        {
            //deactivaete all emenies
            foreach (var enemy in GameManager.WorldGenerator.CurrentEnemies)
            {
                enemy.Freeze();
            }
            
            base.OnActivate();
        }
    }

}
