/*
 * Returns this obstacle to the obstacle manager once it has left the main camera's view. The
 * screen test is padded by the collider's half-extents and runs only while the controller is
 * active, at most once every mPullRate seconds. Gravity is switched off before the actor is handed
 * back.
 */
using UnityEngine;

namespace Obstacles
{
    /// <summary>
    /// Remove the object from the level struct
    /// </summary>
    public class RemoveOffScreen : BaseUpdateController
    {
        /// <summary>
        /// The amount of time it takes to check to see if the object is off screen
        /// </summary>
        [SerializeField]
        private float mPullRate;
        private float mTime;

        private Collider mCollider;

        private float mExtendX;
        private float mExtendY;

        public override void Start()
        {
            base.Start();
            mCollider = GetComponent<Collider>();
            // The extents are read once here, so later changes to the collider's size do not
            // affect the screen test.
            mExtendX = mCollider.bounds.extents.x;
            mExtendY = mCollider.bounds.extents.y;
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                mTime += Time.deltaTime;

                if (mTime > mPullRate)
                {
                    // Resetting to zero drops any time beyond the rate. For example, with a 0.5 s
                    // rate and 0.2 s frames, checks happen at 0.6 s and then 1.2 s.
                    mTime = 0f;

                    // Removal happens when OnScreen reports false for the padded bounds.
                    if (!Camera.main.GetComponent<MainCamera>().OnScreen(transform.position, mExtendX, mExtendY) == true)
                    {
                        RemoveObject();
                    }
                }
            }
        }

        public void SetPullRate(float i_value)
        {
            mPullRate = i_value;
        }
        
        private void RemoveObject()
        {
            if(mActor.GetRigidbody != null)
            {
                if (mActor.GetRigidbody.useGravity == true)
                {
                    mActor.GetRigidbody.useGravity = false;
                }
            }

            WorldManager.Instance.mObstacleManager.ReturnObstacle(mActor);
        }
    } // class RemoveOffScreen
} // namespace Obstacles
