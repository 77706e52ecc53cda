/*
 * Launches a balloon upward from the bottom edge of the view and nudges it sideways at intervals.
 * Spawn puts it at a random horizontal viewport position at height 0, in front of the first floor.
 * Setting Active to true turns off gravity and gives it an upward velocity of mVertSpeed. After
 * that, UpdateController blends its velocity toward a new target every mPullRate seconds. InkEvent
 * lets it fall under gravity and stops those updates.
 */
using UnityEngine;

namespace Obstacles
{
    public class BalloonMovement : BaseMovementController
    {
        private Vector3 mDesireLocaiton;
        [SerializeField]
        private float mVertSpeed;
        [SerializeField]
        private float mHorSpeed;
        [SerializeField]
        private float mPullRate;

        private float mTime;

        public BalloonMovement()
        {
        }

        public override void Start()
        {
            base.Start();
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                // mTime is reset by the Active setter, so the first sideways nudge comes mPullRate
                // seconds after activation.
                if(Time.time - mTime > mPullRate)
                {
                    mTime =  Time.time;
                    UpdateDesirePosition();
                }
            }
        }

        public override void Spawn()
        {
            float width = Random.Range(0f, 1f);
            float height = 0.0f;

            float camDepth = Mathf.Abs(Camera.main.transform.position.z);
            // Viewport z is a distance from the camera. With the camera 20 units from z = 0 and a
            // floor 10 deep, floorDepth is 8, so the balloon sits 12 units in front of the camera.
            float floorDepth = WorldManager.Instance.mLevelManager.mFloors[0].GetComponent<BoxCollider>().size.z * 0.5f + 3.0f;
            Vector3 screenPosition = new Vector3(width, height, camDepth - floorDepth);

            Vector3 worldPosition = Camera.main.ViewportToWorldPoint(screenPosition);
            mActor.transform.position = worldPosition;
        }

        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                base.Active = value;
                if(mActive)
                {
                    mTime = Time.time;

                    mActor.GetRigidbody.useGravity = false;
                    mActor.GetRigidbody.velocity = transform.up * mVertSpeed;
                }

                gameObject.SetActive(value);
            }
        }

        protected override void InkEvent()
        {
            mActor.GetRigidbody.isKinematic = false;
            mActor.GetRigidbody.useGravity = true;
            mActive = false;
        }

        private void UpdateDesirePosition()
        {
            Vector3 vel = mActor.GetRigidbody.velocity;
            float hor = Random.Range(-mHorSpeed, mHorSpeed);
            // The component-wise product keeps only the velocity along the up axis when that axis
            // lies on a world axis. Example: up (0,1,0) and velocity (2,5,0) give (0,5,0), and a
            // random sideways speed along right is added to that. The Lerp at 0.5 then moves
            // halfway, so a target of (-1,5,0) turns (2,5,0) into (0.5,5,0).
            vel = MultVector(vel, transform.up) + transform.right * hor;
            mActor.GetRigidbody.velocity = Vector3.Lerp( mActor.GetRigidbody.velocity , vel , 0.5f);
        }

        private Vector3 MultVector( Vector3 lhs, Vector3 rhs)
        {
            lhs.x = lhs.x * rhs.x;
            lhs.y = lhs.y * rhs.y;
            lhs.z = lhs.z * rhs.z;
            return lhs;
        }
    }
}
