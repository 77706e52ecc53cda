/*
 * Moves an obstacle along its local right axis and turns it around with a 180-degree yaw when the
 * current leg's timer runs out. Awake registers the component with its ActorObstacle and starts a
 * forward leg. Each UpdateController call advances the timer, switches legs when one is due, and
 * then moves the transform. Forward legs use a speed near mSpeedMax and backward legs a speed near
 * mSpeedMin. Each leg's duration is drawn again within one second of its last value.
 */
using UnityEngine;

namespace Obstacles
{
    public class BackAndForth : BaseMovementController
    {
        [SerializeField]private float mSpeedMin;
        [SerializeField]private float mSpeedMax;
        [SerializeField]private float mTimeForward;
        [SerializeField]private float mTimeBackward;

        /// <summary>
        /// Speed in units per second for the current leg, drawn within ±1 of mSpeedMax going
        /// forward and of mSpeedMin going back.
        /// </summary>
        private float mCurrentSpeed;
        private float mTime;
        private bool mForward;

        private void Awake()
        {
            mActor = GetComponent<ActorObstacle>();
            mActor.AddPhysicController(this);

            mForward = true;
            mCurrentSpeed = Random.Range(mSpeedMax - 1.0f, mSpeedMax + 1.0f);
            mTimeForward = Random.Range(mTimeForward - 1.0f, mTimeForward + 1.0f);
            // Clamp lifts any draw under 0.5 up to 0.5, and its upper bound never applies.
            // Example: mTimeForward 1.0 draws from 0 to 2, and a draw of 0.3 becomes 0.5.
            mTimeForward = Mathf.Clamp(mTimeForward, 0.5f, mTimeForward + 1.0f);

            mActive = true;
        }
  
        public override void UpdateController()
        {
            if (mActive)
            {
                // The timer adds fixedDeltaTime on each call, so leg lengths count fixed steps,
                // while the move below uses deltaTime.
                mTime += Time.fixedDeltaTime;
                if (mForward)
                {
                    if (mTime > mTimeForward)
                    {
                        // change back
                        mTime = 0f;
                        mTimeForward = Random.Range(mTimeForward - 1.0f, mTimeForward + 1.0f);
                        mTimeForward = Mathf.Clamp(mTimeForward, 0.5f, mTimeForward + 1.0f);

                        // A 180-degree yaw flips transform.right, so the same translation below
                        // now moves the obstacle the other way.
                        transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f));

                        mForward = false;

                        mCurrentSpeed = Random.Range(mSpeedMin - 1.0f, mSpeedMin + 1.0f);
                    }
                }
                else
                {
                    if (mTime > mTimeBackward)
                    {
                        // change back
                        mTime = 0f;
                        mTimeBackward = Random.Range(mTimeBackward - 1.0f, mTimeBackward + 1.0f);
                        mTimeBackward = Mathf.Clamp(mTimeBackward, 0.2f, mTimeBackward + 1.0f);

                        transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f));

                        mForward = true;
                        mCurrentSpeed = Random.Range(mSpeedMax - 1.0f, mSpeedMax + 1.0f);
                    }
                }

                transform.position = transform.position + (transform.right * mCurrentSpeed * Time.deltaTime);
            }
        }
    }
}
