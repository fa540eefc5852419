/*
 * Pooled obstacle driven by animator triggers. ResetState fires the idle trigger, and Activate
 * fires the action trigger. ActivationRange and Position are exposed so outside code can decide
 * when this obstacle is close enough to activate.
 */
using Synovik.Core.Character;
using PG.ObjectPooling;
using UnityEngine;

namespace Synovik.Core.Props.Obstacles {
    public class DynamicObstacle : PoolableObject {
        [SerializeField] private Animator animator;
        
        [SerializeField] private string idleState = "idle";
        [SerializeField] private string actionState = "action";
        [SerializeField] private float activationRange;

        public float ActivationRange => activationRange;

        public Vector3 Position => transform.position;

        public virtual void ResetState() {
            animator.SetTrigger(idleState);
        }

        public virtual void Activate() {
            // A trigger stays set until a transition consumes it, so clearing a pending idle
            // trigger first keeps it from pulling the animator back out of the action state.
            animator.ResetTrigger(idleState);
            animator.SetTrigger(actionState);
            Debug.Log($"Dynamic obstacle activated! Position: {transform.position}, Player: {GameManager.PlayerCharacter.transform.position}", this);
        }
    }
}
