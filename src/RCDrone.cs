/*
 * Drone that, when hit, turns off its collider and plays Hit. When that animation completes, it
 * can be hit again and returns to Idle. mHit is true in between.
 */
using UnityEngine;

public class RCDrone : MonoBehaviour {

    public SkeletonAnimation mAnimation;
    public Collider mCollider;
    public bool mHit;

    void Start()
    {
        mHit = false;
        mAnimation.AnimationName = "Idle";
    }

    public void PilotHit()
    {
        mHit = true;
        mCollider.enabled = false;
        mAnimation.AnimationName = "Hit";
        mAnimation.state.Complete -= HitComplete;
        mAnimation.state.Complete += HitComplete;
    }

    private void HitComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        mHit = false;
        mCollider.enabled = true;
        mAnimation.AnimationName = "Idle";
    }
}
