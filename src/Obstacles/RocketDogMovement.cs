/*
 * Launches a rocket dog from a bottom corner of the view with one impulse. Spawn picks the left or
 * right edge through ActorObstacle.FlipObject, places it at viewport height 0 in front of the
 * first floor and applies the matching rotation. Activating wakes the rigidbody, sets its velocity
 * to zero, turns gravity on and draws an impulse. The next UpdateController applies that impulse
 * once, and the mForceAdded flag stops repeats. Deactivating sets the flag, so no launch fires
 * while the dog is off.
 */
using UnityEngine;

namespace Obstacles
{
    public class RocketDogMovement : BaseMovementController
    {
        private Rigidbody mRigidbody;
        private Vector3 mForce;

        [SerializeField] private float mUpwardForceMax;
        [SerializeField] private float mUpwardForceMin;
        [SerializeField] private float mFwdForceMax;
        [SerializeField] private float mFwdForceMin;
        private bool mForceAdded;

        public RocketDogMovement()
        {
        }

        public override void Start()
        {
            base.Start();
            // The Active setter uses this cached rigidbody, so Start has to run before the first
            // activation.
            mRigidbody = mActor.GetRigidbody;
        }

        public override void Spawn()
        {
            bool flip = ActorObstacle.FlipObject();
            Quaternion rotation = ActorObstacle.SpawnRotation(flip);

            float width = 0.0f;     
            if (flip)
            {
                width = 1.0f;
            }

            float height = 0.0f;

            float camDepth = Mathf.Abs(Camera.main.transform.position.z);
            float floorDepth = WorldManager.Instance.mLevelManager.mFloors[0].GetComponent<BoxCollider>().size.z * 0.5f + 3.0f;
            Vector3 screenPosition = new Vector3(width, height, camDepth - floorDepth);

            Vector3 worldPosition = Camera.main.ViewportToWorldPoint(screenPosition);
            mActor.transform.position = worldPosition;

            mActor.transform.rotation = rotation;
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
                if (mActive)
                {
                    mForceAdded = false;

                    mRigidbody.WakeUp();
                    mRigidbody.velocity = Vector3.zero;
                    mActor.GetRigidbody.useGravity = true;

                    ChooseForce();
                }
                else
                {
                    mForceAdded = true;

                    mActor.GetRigidbody.useGravity = false;
                    mActor.GetRigidbody.velocity = Vector3.zero;
                }

                gameObject.SetActive(value);
            }
        }

        public override void UpdateController()
        {
            // The impulse is applied here rather than in the setter, so it lands on the first
            // update after the velocity has been set to zero.
            if (!mForceAdded)
            {
                mForceAdded = true;
                mRigidbody.AddForce(mForce, ForceMode.Impulse);
            }
        }

        private void ChooseForce()
        {
            // Example: an upward draw of 8 and a forward draw of 3 with the default rotation give
            // an impulse of (3,8,0).
            mForce = transform.up * Random.Range(mUpwardForceMin, mUpwardForceMax) + transform.right * Random.Range(mFwdForceMin, mFwdForceMax);
        }
    }
}
