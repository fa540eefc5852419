/*
 * Asset listing a skin's step clips; StepSound picks one at random, or null when there are none.
 */
using PG.StandardExtensions;
using UnityEngine;

namespace Synovik.Audio
{
    [CreateAssetMenu(fileName = "SkinSounds", menuName = "Synovik/Audio/Skin sounds")]
    public class SkinSounds : ScriptableObject
    {
        [SerializeField] private AudioClip[] _stepSounds;

        public AudioClip StepSound => _stepSounds.Element();
    }
}
