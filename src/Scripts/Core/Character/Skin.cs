/*
 * Holds a character skin's serialized equipment data, animator, sounds, materials and attachment
 * bones, and exposes them read-only. Equipping or unequipping only toggles the GameObject's active
 * state. A step animation event is forwarded to the player's runner animation controller.
 */
using System.Collections.Generic;
using Synovik.Audio;
using Synovik.Meta;
using Synovik.Meta.Equipment;
using UnityEngine;

namespace Synovik.Core.Character
{
    public class Skin : MonoBehaviour
    {
        #region parameters

        [SerializeField] private EquipmentInfo skinData;

        [SerializeField] private Animator skinAnimator;

        [SerializeField] private SkinSounds skinSounds;

        [SerializeField] private List<Material> skinMaterials;

        /// <summary>
        /// Bones that other code can use as parents for a held weapon and for a weapon carried on
        /// the back.
        /// </summary>
        [SerializeField] private Transform handBone;
        [SerializeField] private Transform backBone;
        
        #endregion
        
        public EquipmentInfo SkinData => skinData;

        public Animator SkinAnimator => skinAnimator;

        public SkinSounds SkinSounds => skinSounds;

        public List<Material> SkinMaterials => skinMaterials;

        public Transform HandBone => handBone;

        public Transform BackBone => backBone;

        #region public methods

        public void Equip()
        {
            gameObject.SetActive(true);
        }
        
        
        public void Unequip()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region animation events

        /// <summary>
        /// Called by name from an animation event, and always forwards to
        /// GameManager.PlayerCharacter, whichever character this skin belongs to.
        /// </summary>
        private void OnStep()
        {
            GameManager.PlayerCharacter.RunnerAnimationController.OnStep();
        }

        #endregion
    }
}
