/*
 * Sends bees along their right axis at a constant rigidbody velocity and adds a sine-wave vertical
 * offset on each update. Activating turns off gravity and sets the velocity to mFwdSpeed along
 * transform.right. Deactivating sets the velocity to zero. Both branches also switch the
 * GameObject on or off.
 */
using UnityEngine;

namespace Obstacles
{
    public class BeesMovement : BaseMovementController
    {
        [SerializeField] private float mFwdSpeed;

        [SerializeField] private float mFrequency;
        [SerializeField] private float mMagnitude;

        public BeesMovement()
        {
        }

        public override bool Active
        {
            get
            {
                return mActive;
            }
            set
            {
                mActive = value;
                if (mActive)
                {
                    mActor.GetRigidbody.useGravity = false;
                    mActor.GetRigidbody.velocity = transform.right * mFwdSpeed;
                }
                else
                {
                    mActor.GetRigidbody.velocity = Vector3.zero;
                }

                gameObject.SetActive(value);
            }
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                UpdateVertical();
            }
        }

        private void UpdateVertical()
        {
            Vector3 pos = transform.position;
            // Each call adds the sine value to the current position rather than placing the bee on
            // a fixed baseline. The height therefore follows the running sum of the samples, with
            // at most mMagnitude added per call.
            float up = Mathf.Sin(Time.time * mFrequency) * mMagnitude;
            pos += transform.up * up;
            transform.position = pos;
        }
    }
}
