/*
 * Drives a lobster that plays a one-shot wire animation and then walks between two x bounds. Spawn
 * uses the base edge placement, moves the obstacle below a randomly chosen current floor and keeps
 * it inactive. Setting Active true starts the wire animation, lines the lobster sprite up with the
 * controller and sets the bounds from the first floor's width. When the animation completes,
 * WireComplete starts the walk and enables updates. Inking hands both rigidbodies to gravity.
 */
using UnityEngine;

namespace Obstacles
{
    public class LobsterMovement : BaseMovementController
    {
        [SerializeField] private Rigidbody mLobsterRigidbody;
        [SerializeField] private SkeletonAnimation mLobsterAnimation;

        [SerializeField] private SkeletonAnimation mWireAnimation;

        [SerializeField] private Vector3 mBoundsLeft;
        [SerializeField] private Vector3 mBoundsRight;

        [SerializeField] private float mSpeed;

        [SerializeField] private bool mReachStart;

        public LobsterMovement()
        {
        }

        public override void Start()
        {
            base.Start();
        }

        public override void UpdateController()
        {
            Vector3 lineEnd = mBoundsLeft;
            lineEnd.y += 5.0f;
            // Draws 5-unit yellow markers at both bounds on every call, active or not, so they can
            // be seen while debugging.
            Debug.DrawLine(mBoundsLeft, lineEnd, Color.yellow);

            lineEnd = mBoundsRight;
            lineEnd.y += 5.0f;
            Debug.DrawLine(mBoundsRight, lineEnd, Color.yellow);

            if (mActive)
            {
                if (!mReachStart)
                {
                    WalkToStart();
                }
                else
                {
                    WalkToBounds();
                }

                WalkWire();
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
                mActor.GetRigidbody.isKinematic = true;
                mActor.GetRigidbody.useGravity = false;
                mLobsterRigidbody.useGravity = false;

                // mActive is left unchanged here. WireComplete sets it, so walking waits for the
                // animation to finish.
                if (value == true)
                {
                    mWireAnimation.state.SetAnimation(0, "lobsterRope_start", false);
                    // WireComplete removes this subscription, so each activation's handler runs
                    // only once.
                    mWireAnimation.state.Complete += WireComplete;

                    mLobsterAnimation.gameObject.transform.position = transform.position;
                    mLobsterAnimation.gameObject.transform.rotation = transform.rotation;

                    // The bounds are half the floor's collider width minus 1. A floor 20 wide
                    // gives x from -9 to 9, and y and z are kept from the lobster's position at
                    // activation.
                    float bounds = WorldManager.Instance.mLevelManager.mFloors[0].GetComponent<BoxCollider>().size.x * 0.5f - 1.0f;

                    mBoundsLeft = mLobsterRigidbody.transform.position;
                    mBoundsLeft.x = 0.0f - bounds;

                    mBoundsRight = mLobsterRigidbody.transform.position;
                    mBoundsRight.x = 0.0f + bounds;
                }
                else
                {
                    mLobsterRigidbody.velocity = Vector3.zero;
                    mActive = false;
                }

                gameObject.SetActive(value);
            }
        }

        public override void Spawn()
        {
            base.Spawn();

            int floorIndex = Random.Range(0, WorldManager.Instance.mAscentManager.CurrentFloors.Length);
            // Deeper floor indexes push the lobster further down. Index 0 puts it 1.5 units below
            // that floor's y, and index 2 puts it 2.5 units below.
            float offset = (floorIndex * 0.5f) + 1.5f;

            Floor floor = WorldManager.Instance.mAscentManager.CurrentFloors[floorIndex];
            Vector3 pos = transform.position;
            pos.y = floor.transform.position.y - offset;

            transform.position = pos;

            // Updates stay off after spawning until the wire animation completes.
            mActive = false;
        }

        /// <summary>
        /// The base call already releases the actor's rigidbody. The separate lobster rigidbody
        /// also needs gravity turned on so it falls too.
        /// </summary>
        protected override void InkEvent()
        {
            base.InkEvent();

            mActor.GetRigidbody.isKinematic = false;
            mActor.GetRigidbody.useGravity = true;
            mLobsterRigidbody.useGravity = true;

            mActive = false;
        }

        private void WalkToBounds()
        {
            float x = mLobsterRigidbody.transform.position.x;
            if (x < mBoundsLeft.x)
            {
                // Turning 180 degrees and snapping to the bound brings the lobster back into
                // range. WalkWire then points its velocity along the new right axis, back inward.
                mLobsterRigidbody.transform.Rotate(0.0f, 180.0f, 0.0f);
                mLobsterRigidbody.transform.position = mBoundsLeft;
            }
            else if (x > mBoundsRight.x)
            {
                mLobsterRigidbody.transform.Rotate(0.0f, 180.0f, 0.0f);
                mLobsterRigidbody.transform.position = mBoundsRight;
            }
        }

        private void WalkToStart()
        {
            float x = mLobsterRigidbody.transform.position.x;
            // The lobster may start outside the bounds. Bound checks begin only once its x is
            // strictly inside, so it is not flipped while still walking in.
            if (x > mBoundsLeft.x && x < mBoundsRight.x)
            {
                mReachStart = true;
            }
        }

        private void WalkWire()
        {
            // The velocity is scaled by fixedDeltaTime, so mSpeed 100 at 0.02 gives 2 units per
            // second. The velocity is set again on every call, so only a turn changes its
            // direction.
            mLobsterRigidbody.velocity = mLobsterRigidbody.transform.right * mSpeed * Time.fixedDeltaTime;
        }

        private void WireComplete(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            mWireAnimation.state.Complete -= WireComplete;
            mLobsterRigidbody.velocity = mLobsterRigidbody.transform.right * mSpeed * Time.fixedDeltaTime;
            mReachStart = false;
            mActive = true;
        }
    }

}
