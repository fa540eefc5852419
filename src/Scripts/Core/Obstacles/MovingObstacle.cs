/*
 * Obstacle that drives forward along its own facing once activated. It overrides both base
 * methods, so no animator triggers fire. Instead a moving flag and a lights object are toggled.
 * Update reads the flag every frame.
 */
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {
    public class MovingObstacle : DynamicObstacle {
        [SerializeField] private float speed;

        [SerializeField] private float rotationSpeed;
        [SerializeField] private float maxRotationAngle;

        [SerializeField] private Vector3 sceneLocalPosition;

        [SerializeField] private GameObject carLightsObject;
        
        private bool isMoving;
        
        private float rotationAngle;

        /// <summary>
        /// Stops movement and turns the lights off. The transform is left where the obstacle
        /// stopped.
        /// </summary>
        public override void ResetState() {
            isMoving = false;
            rotationAngle = 0;
            carLightsObject.SetActive(false);
        }

        public override void Activate() {
            isMoving = true;
            carLightsObject.SetActive(true);
        }

        private void Update() {
            if (isMoving) {
                // Scaling by deltaTime makes speed a distance per second. For example, speed 10 at
                // 0.02 s per frame moves 0.2 units per frame.
                transform.position += transform.forward * (speed * Time.deltaTime);
            }
        }
    }
}
