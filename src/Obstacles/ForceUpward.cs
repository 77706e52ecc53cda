/*
 * Pushes an obstacle upward with a push that weakens over time. Awake registers it with the actor,
 * draws a starting force and a drag from their ranges, and activates it. Each update lerps by
 * deltaTime toward a point mForce units up, which moves it about mForce × deltaTime, and then
 * lowers mForce.
 */
using UnityEngine;

namespace Obstacles
{
    public class ForceUpward : BaseMovementController
    {
        [SerializeField]private float mForceMax;
        [SerializeField]private float mForceMin;
        [SerializeField]private float mDragMax;
        [SerializeField]private float mDragMin;

        private float mForce;
        private float mDrag;

        private void Awake()
        {
            mActor = GetComponent<ActorObstacle>();
            mActor.AddPhysicController(this);

            mForce = Random.Range(mForceMin, mForceMax);
            mDrag = Random.Range(mDragMin, mDragMax);

            mActive = true;
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                Vector3 pos = transform.position + (transform.up * mForce);
                transform.position = Vector3.Lerp( transform.position , pos , Time.deltaTime);
                // mForce has no floor, so it turns negative after mForce/mDrag seconds and the
                // obstacle starts sinking. Example: force 4 and drag 2 reverse after 2 seconds.
                mForce -= mDrag * Time.deltaTime;
            }
        }
    }
}
