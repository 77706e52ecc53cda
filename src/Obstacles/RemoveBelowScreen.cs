using UnityEngine;

namespace Obstacles
{
    /// <summary>
    /// Remove the object from the level struct when it goes out of frame from under the screen
    /// </summary>
    public class RemoveBelowScreen : BaseUpdateController
    {
        /// <summary>
        /// The amount of time it takes to check to see if the object is off screen
        /// </summary>
        [SerializeField]
        private float mPullRate;
        /// <summary>
        /// Seconds since the last off-screen check.
        /// </summary>
        private float mTime;

        private Collider mCollider;

        private float mExtendY;

        public override void Start()
        {
            base.Start();
            mCollider = GetComponent<Collider>();
            // Half height is cached once at Start, so a later change to the collider's size or
            // scale is not picked up.
            mExtendY = mCollider.bounds.extents.y;
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                // The check runs only after more than mPullRate seconds have built up; a rate of 0
                // or less means it runs every frame.
                mTime += Time.deltaTime;

                if (mTime > mPullRate)
                {
                    mTime = 0f;

                    // Only leaving below the screen counts here; an obstacle above or to the side
                    // is kept.
                    if (Camera.main.GetComponent<MainCamera>().BelowScreen(transform.position, mExtendY) == true)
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
            // The actor goes back to the obstacle manager to be reused instead of being destroyed.
            WorldManager.Instance.mObstacleManager.ReturnObstacle(mActor);
        }
    } // class RemoveBelowScreen
} // namespace Obstacles
