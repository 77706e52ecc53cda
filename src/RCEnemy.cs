/*
 * Enemy that keeps its drone flying a loop through mDronePositions and reacts to pizzas by
 * disabling itself and knocking the drone down. Each instance takes a unique number from a static
 * counter and listens for the DroneComplete signal carrying that number. UpdateRoute sends the
 * drone to the next point with that same signal name and then advances the index.
 */
using UnityEngine;

public class RCEnemy : AttackingEnemy {

    private ObjectMover mDroneObjectMover;

    public RCDrone mRcDrone;
    public GameObject mCollisionVFX;
    public GameObject[] mDronePositions;

    public float mDroneSpeed;
    public int mPayout;

    private int mDroneIndex;
    private int mPositionIndex;
    public static int sDroneIndex = 0;

    protected override void FireUniqueAttack()
    {
        if(mCollisionVFX != null)
        {
            GameObject newVFX = Instantiate(mCollisionVFX);
            newVFX.transform.position = mRcDrone.transform.position;
        }
        
        // The attack plays collision effects at the drone and returns to Idle once the current
        // animation completes.
        mAnimation.state.Complete -= AttackComplete;
        mAnimation.state.Complete += AttackComplete;
    }

    public override void SpecificStart()
    {
        mDroneIndex = sDroneIndex;
        sDroneIndex++;

        UpdateRoute();

        Signal.AddListener("DroneComplete" + mDroneIndex, UpdateRoute);
    }

    void OnDestroy()
    {
        // Removes the listener registered in SpecificStart.
        Signal.RemoveListener("DroneComplete" + mDroneIndex, UpdateRoute);
    }

    void UpdateRoute()
    {
        ObjectMover.MoveObject(mRcDrone.gameObject, ObjectMover.MoveType.Move, mDronePositions[mPositionIndex], mDroneSpeed, "DroneComplete" + mDroneIndex, .05f);

        // Wraps to the start: with three points the drone visits 0, 1, 2, 0 and so on.
        mPositionIndex++;
        if (mPositionIndex >= mDronePositions.Length)
            mPositionIndex = 0;

    }

    void AttackComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.AnimationName = "Idle";
    }
    
    
    public override void PizzaDelivered()
    {
        if (!mPatron)
        {
            if (!mDisabled)
            {
                mDisabled = true;
                mResumeAttack = Time.time + mDefeatDelay;
                // Skips the drone hit while the drone is still in its Hit animation.
                if(!mRcDrone.mHit)
                {
                    mRcDrone.PilotHit();
                }
                
                mAnimation.state.ClearTrack(0);
                mAnimation.state.SetAnimation(0, "Hit", false);
                mAnimation.state.Complete -= AttackComplete;
                mAnimation.state.Complete -= DefeatComplete;
                mAnimation.state.Complete += DefeatComplete;

                Signal.Send<int>("AddScore", mPayout);
                Signal.Send<Vector3, int>("PlusScore", transform.position, mPayout);

            }
        }
        else
        {
            // As a patron, it pays the unmodified delivery payout and removes itself at once.
            mAnimation.state.Complete -= DefeatComplete;
            Signal.Send<int>("AddScore", mDeliveryPayout);
            Signal.Send<Vector3, int>("PlusScore", transform.position, mDeliveryPayout);
            Signal.Send("SuccessCustomer");
            Cleanup();
        }
    }

}
