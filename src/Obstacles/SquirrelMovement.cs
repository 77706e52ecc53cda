/*
 * Moves a squirrel to a randomly chosen window, waits there, then sends it off. Activating turns
 * off gravity, clears both progress flags and sets a target at the squirrel's own depth, or at the
 * world origin when the chosen window is null. Updates then steer toward the target until it is
 * within mCloseEnough. After mWaitTime seconds the squirrel gets a velocity along right and
 * downward.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obstacles
{
    public class SquirrelMovement : BaseMovementController
    {
        private Vector3 mWindowLocation;

        [SerializeField]
        private float mSpeed;
        [SerializeField]
        private float mWaitTime;
        [SerializeField]
        private float mCloseEnough;

        private float mTime;
        private bool mReachedWindow;
        private bool mMoveOffScreen;
        public SquirrelMovement()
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
                    mReachedWindow = false;
                    mMoveOffScreen = false;

                    bool found = GetWindowLocation(ref mWindowLocation);
                    if (found == false)
                    {
                        Debug.Log("Could not find window for squirrel : There is no nut");
                        // The fallback is a full Vector3.zero, including z 0, unlike a found
                        // window.
                        mWindowLocation = Vector3.zero;
                    }
                    else
                    {
                        // Only z is replaced, so the straight path to the window stays in the
                        // squirrel's own depth plane.
                        mWindowLocation.z = transform.position.z;
                    }
                }
                else
                {
                    mActor.GetRigidbody.useGravity = false;
                    mActor.GetRigidbody.velocity = Vector3.zero;
                }

                gameObject.SetActive(value);
            }
        }

        public override void UpdateController()
        {
            // Nothing moves while the squirrel is inactive, or inked.
            if (!mActive)
            {
                return;
            }
            if (!mReachedWindow)
            {
                MoveToWindow();
            }
            else
            {
                if (!mMoveOffScreen)
                {
                    if (Time.time - mTime > mWaitTime)
                    {
                        mMoveOffScreen = true;
                        MoveOffScreen();
                    }
                }
            }
        }

        private void MoveOffScreen()
        {
            // The downward part equals gravity's magnitude, about 9.81 units per second with
            // default gravity, added to mSpeed along right.
            mActor.GetRigidbody.velocity = transform.right * mSpeed  + transform.up * -Physics.gravity.magnitude ;
        }

        private void MoveToWindow()
        {
            float length = Vector3.Distance(mWindowLocation, transform.position);

            // close enough to location
            if (length < mCloseEnough)
            {
                mActor.GetRigidbody.velocity = Vector3.zero;
                mReachedWindow = true;
                // This arrival time starts the mWaitTime countdown in UpdateController.
                mTime = Time.time;
                return;
            }

            // move to location
            Vector3 dir = mWindowLocation - transform.position;
            // The direction is recomputed on every call, so the path bends toward the target at a
            // constant speed. Example: mSpeed 4 moves the squirrel 4 units per second.
            dir.Normalize();
            mActor.GetRigidbody.velocity = dir * mSpeed;
        }

        private bool GetWindowLocation( ref Vector3 o_location)
        {
            int currentIndex = WorldManager.Instance.mAscentManager.CurrentFloorIndex; ;

            // The window floor is picked from one below the current floor (the first floor at the
            // bottom) up to three above it, capped below TopFloor - 1; the upper end is excluded.
            int maxWindowIndex = WorldManager.Instance.mLevelManager.TopFloor - 1;
            if(currentIndex + 3 < maxWindowIndex)
            {
                maxWindowIndex = currentIndex + 3;
            }

            List<Floor> floors = WorldManager.Instance.mLevelManager.ActiveFloors;

            // Example: with current index 5 and TopFloor 20, the upper end is min(8, 19) = 8, so
            // one of floors 4 to 7 is picked. With index 0, one of floors 0 to 2 is picked.
            Floor floor = floors[Random.Range( Mathf.Max(currentIndex - 1, 0) , maxWindowIndex)];

            Window[] windows = floor.Windows;
            // Each window is equally likely, and the method reports failure only when the picked
            // entry is null.
            Window window = windows[Random.Range( 0, windows.Length  )];

            if( window == null)
            {
                return false;
            }

            o_location = window.transform.position;
            return true;
        }
    }
}
