/*
 * Moves a squid with periodic upward-and-forward impulses and occasional 180-degree turns. Start
 * caches the rigidbody, schedules the first pulse and the first turn, and fires one pulse right
 * away. Updates then repeat each action when its timer is due.
 */
using UnityEngine;

namespace Obstacles
{
    public class SquidMovement : BaseMovementController
    {
        private Rigidbody mRigidbody;

        [SerializeField]private float mPulseForce;
        [SerializeField]private float mPulseTime;
        [SerializeField]private float mFlipTime;

        private float mTimeFlip;
        private float mTimePulse;

        public SquidMovement()
        {
        }

        public override void Start()
        {
            base.Start();
            mRigidbody = mActor.GetRigidbody;

            // These hold future times, and updates fire once Time.time passes them by another
            // period. A pulse therefore comes 2×mPulseTime ± 0.5 seconds after the last one (3.5
            // to 4.5 seconds for 2). A turn comes 2×mFlipTime - 1 to 2×mFlipTime seconds later (5
            // to 6 seconds for 3).
            mTimeFlip = Time.time + Random.Range(mFlipTime - 1f, mFlipTime);
            mTimePulse = Time.time + Random.Range(mPulseTime - 0.5f, mPulseTime + 0.5f);

            AddPulse();
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                if (Time.time - mTimePulse > mPulseTime)
                {
                    AddPulse();
                    mTimePulse = Time.time + Random.Range(mPulseTime - 0.5f, mPulseTime + 0.5f);
                }

                if (Time.time - mTimeFlip > mFlipTime)
                {
                    Flip();
                    mTimeFlip = Time.time + Random.Range(mFlipTime - 1f, mFlipTime);
                }
            }
        }

        private void AddPulse()
        {
            // The upward part equals gravity's magnitude, about 9.81 with default gravity, and
            // mPulseForce is added along transform.right.
            Vector3 force = (transform.up * Physics.gravity.magnitude) + (transform.right * mPulseForce);
            mRigidbody.AddForce(force, ForceMode.Impulse);
        }
    }
}
