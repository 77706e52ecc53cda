/*
 * Moves a bird without physics. On each update it builds a target a fixed step ahead along
 * transform.right plus a sine vertical offset, then lerps the transform toward that target. Start
 * and the Active setter keep the rigidbody kinematic with gravity off, so physics does not move
 * the bird between these direct position writes.
 */
using UnityEngine;

namespace Obstacles
{
    public class BirdMovement : BaseMovementController
    {
        [SerializeField]private float mFrequency;
        [SerializeField]private float mMagnitude;
        [SerializeField]private float mLerpModifer;

        [SerializeField]private float mConstForwardSpeed;

        public BirdMovement()
        {
        }

        public override void Start()
        {
            base.Start();

            mActor.GetRigidbody.isKinematic = true;
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                Vector3 pos = transform.position;

                MoveForward( ref pos);
                MoveVertical( ref pos);

                // The Lerp fraction is fixedDeltaTime times mLerpModifer. With 0.02 and 5, the
                // bird covers 10% of the way to the target per call, and Lerp caps the fraction at
                // 1.
                transform.position = Vector3.Lerp(transform.position, pos, Time.fixedDeltaTime * mLerpModifer);
            }
        }

        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                mActive = value;
                mActor.GetRigidbody.isKinematic = true;
                mActor.GetRigidbody.useGravity = false;

                if(!mActive)
                {
                    mActor.GetRigidbody.velocity = Vector3.zero;
                }

                gameObject.SetActive(value);
            }
        }

        private void MoveForward( ref Vector3 o_pos)
        {
            // mConstForwardSpeed is a distance per call and is not scaled by time.
            o_pos += transform.right * mConstForwardSpeed;
        }

        private void MoveVertical(ref Vector3 o_pos)
        {
            float up =  Mathf.Sin(Time.time * mFrequency) * mMagnitude;
            o_pos += transform.up * up;
        }
    }
}
