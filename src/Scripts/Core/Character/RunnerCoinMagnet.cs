/*
 * Pulls nearby currency objects toward the runner while the magnet flag is on. ActivateMagnet sets
 * the flag and shows or hides the effect object to match. Every frame while the flag is set,
 * Update gathers colliders on the coin layer within magnetRadius. It then steps each active
 * Currency among them toward this transform.
 */
using Synovik.Core.Props;
using PG.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Character
{
    public class RunnerCoinMagnet : MonoBehaviour
    {
        #region attached components

        [Header("Attached components")]
        [SerializeField] private RunnerCharacter baseCharacter;

        #endregion
        
        #region magnet settings

        [Header("Magnet settings")]
        [SerializeField] private float magnetRadius = 10f;
        /// <summary>
        /// Distance moved per second; each frame a coin moves magnetSpeed * deltaTime, for example
        /// 35 * 0.02 = 0.7 units at 50 frames per second.
        /// </summary>
        [SerializeField] private float magnetSpeed = 35;

        [SerializeField] private LayerMask coinLayer;

        [SerializeField] private GameObject magnetEffect;
        
        #endregion

        #region properties
        /// <summary>
        /// Only ActivateMagnet changes this flag; Update reads it every frame.
        /// </summary>
        public bool IsMagnet { get; private set; }

        #endregion

        #region system methods
        
        private void Update()
        {
            if (IsMagnet)
                UseMagnet();
        }


        #endregion
        
        #region public methods

        public void ActivateMagnet(bool newState)
        {
            IsMagnet = newState;

            // The effect object's visibility always follows the flag, so magnetEffect must be
            // assigned before the first call.
            magnetEffect.SetActive(IsMagnet);
        }

        #endregion
        
        #region magnet collection

        private void UseMagnet()
        {
            // Only colliders on coinLayer within magnetRadius of this object's own position are
            // returned.
            var colliders = Physics.OverlapSphere(transform.position, magnetRadius, coinLayer);

            foreach (var collider in colliders)
            {
                var currency = collider.GetComponent<Currency>();
                // Colliders on the coin layer that have no Currency component are left alone.
                if(currency == null)
                    continue;
                
                //не магнитим валюту, которую не нужно магнитить
                if(!currency.isActiveAndEnabled)
                    continue;
                
                // Normalizing makes the step length independent of distance. A coin exactly at
                // this position gets a zero direction and does not move.
                var moveDirection = (transform.position - currency.transform.position).normalized;
                currency.transform.position += moveDirection * Time.deltaTime * magnetSpeed;
            }
        }

        #endregion
    }
}
