/*
 * Swims a shark around the view by steering its rigidbody velocity, then sends it off screen. An
 * active update picks a new, mostly forward heading every mTimeTillVelocityChange seconds. It
 * turns the heading back at the viewport edges no more than once per second. After mTimeTillLeave
 * seconds it faces the nearer side edge and enables mRemoveOffScreen. UpdateMovement accelerates
 * the velocity along the heading up to mMaxSpeed. Activating resets the heading, the timers and
 * the leaving state, and it relies on Start having cached both components.
 */
using UnityEngine;


namespace Obstacles
{
    [RequireComponent(typeof(RemoveOffScreen))]
    public class SharkMovement : BaseMovementController
    {
        private Rigidbody mRigidbody;
        private RemoveOffScreen mRemoveOffScreen;

        private Vector3 mVelocity;
        [SerializeField] private float mAcceleration;
        [SerializeField] private float mMaxSpeed;

        [SerializeField] private float mTimeTillVelocityChange;
        [SerializeField] private float mTimeTillLeave;

        private float mTimeChange;
        private float mTimeLeave;
        private float mTimeFlipped;
        private bool mLeaving;

        public SharkMovement()
        {
        }

        public override void Start()
        {
            base.Start();
            mRigidbody = mActor.GetRigidbody;
            mRemoveOffScreen = mActor.GetUpdateController<RemoveOffScreen>();
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                // A value of exactly 0 counts as unset and starts the leave timer on the first
                // update.
                if (mTimeLeave == 0.0f)
                {
                    mTimeLeave = Time.time;
                }

                if (!mLeaving && Time.time - mTimeChange > mTimeTillVelocityChange)
                {
                    mTimeChange = Time.time;
                    MovementChange();
                }

                // The one-second pause after a bounce gives the shark time to come back inside.
                // Without it, CheckBounds would flip the shark on every update while it is still
                // outside.
                if (!mLeaving && Time.time - mTimeFlipped > 1f)
                {
                    CheckBounds();
                }

                if (!mLeaving && Time.time - mTimeLeave > mTimeTillLeave)
                {
                    mLeaving = true;
                    mRemoveOffScreen.Active = true;
                    LeaveScreen();
                }

                UpdateMovement();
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
                if (mActive)
                {
                    mRigidbody.velocity = Vector3.zero;
                    MovementChange();

                    mTimeLeave = Time.time;
                    mTimeChange = Time.time;
                    mTimeFlipped = Time.time;

                    mLeaving = false;
                    mRemoveOffScreen.Active = false;
                }

                gameObject.SetActive(value);
            }
        }

        private void CheckBounds()
        {
            // Only viewport x and y are kept, and values from 0 to 1 are inside the view.
            Vector2 viewport = Camera.main.WorldToViewportPoint(transform.position);

            Vector3 velocity = mVelocity;
            bool flipped = false;
            if (viewport.x < 0.0f || viewport.x > 1.0f)
            {
                // Only horizontal exits yaw the shark so it faces its new way. Vertical exits just
                // reverse y.
                Flip();
                mTimeFlipped = Time.time;
                velocity.x *= -1;
                flipped = true;
            }

            if (viewport.y < 0.0f || viewport.y > 1.0f)
            {
                mTimeFlipped = Time.time;
                velocity.y *= -1;
                flipped = true;
            }

            if (flipped)
            {
                mVelocity = velocity;
            }
        }

        private void MovementChange()
        {
            // The forward weight is 0.5 to 1 and the vertical weight is -0.4 to 0.4, so the
            // heading stays within about 39 degrees of forward. Example: 0.8 and 0.4 normalize to
            // (0.894, 0.447, 0).
            Vector3 right = transform.right * Random.Range(0.5f, 1f);
            Vector3 up = transform.up * Random.Range(-0.4f, 0.4f);

            mVelocity = right + up;
            mVelocity.Normalize();
        }

        private void UpdateMovement()
        {
            // Example: acceleration 10 at 0.02 adds 0.2 per call along the heading. ClampMagnitude
            // then caps the total at mMaxSpeed.
            Vector3 addVelocity = mVelocity * mAcceleration * Time.fixedDeltaTime;
            Vector3 velocity = Vector3.ClampMagnitude(mRigidbody.velocity + addVelocity, mMaxSpeed);
            mRigidbody.velocity = velocity;
        }

        private void LeaveScreen()
        {
            Vector2 viewport = Camera.main.WorldToViewportPoint(transform.position);
            if (viewport.x > 0.5f)
            {
                transform.rotation = Quaternion.identity;
            }
            else
            {
                transform.rotation = Quaternion.Euler(0.0f, 180f, 0.0f);
            }

            // Example: mMaxSpeed 10 at 0.02 gives a leaving heading of length 0.2, which scales
            // the acceleration UpdateMovement adds by that factor.
            mVelocity = transform.right * mMaxSpeed * Time.fixedDeltaTime;
        }
    }
}
