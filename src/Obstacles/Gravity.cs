/*
 * Moves an obstacle down its local up axis at mSpeed units per second by writing the transform
 * directly. Awake registers the component but leaves it inactive, so it does nothing until
 * activated. SetSpeed changes the rate.
 */
using UnityEngine;

namespace Obstacles
{
    public class Gravity : BaseMovementController
    {
        [SerializeField]private float mSpeed = 9.8f;

        private void Awake()
        {
            mActor = GetComponent<ActorObstacle>();
            mActor.AddPhysicController(this);
            mActive = false;
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                Vector3 vel = -transform.up * (mSpeed * Time.deltaTime);
                transform.position += vel;
            }
        }

        public void SetSpeed(float i_value)
        {
            mSpeed = i_value;
        }
    }
}
