/*
 * Weapon whose activation kills each current enemy strictly closer than maxDistance to the player,
 * then runs the base activation. For example, maxDistance 5 spares an enemy exactly 5 units away.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Scythe : Weapon
    {
        [SerializeField] private float maxDistance;
        
        protected override void OnActivate()
        {
            foreach (var enemy in GameManager.WorldGenerator.CurrentEnemies)
            {
                if(Vector3.Distance(GameManager.PlayerCharacter.transform.position, enemy.transform.position) < maxDistance)
                    enemy.Kill();
            }
            
            base.OnActivate();
        }
    }
}
