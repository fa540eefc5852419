/*
 * Weapon subclass that adds nothing and keeps all behavior from Weapon.
 */
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
    public class Katana : Weapon
    {
        
    }

}
