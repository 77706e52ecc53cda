/*
 * Patron variant with no pizza target that stays until its deadline. Every delivery pays the
 * unmodified mDeliveryPayout; the first one also adds one pizza's tips and counts as a success.
 * Celebrate and idle animations move up a tier with the count: below 3 uses _01, 3-5 uses _02, and
 * 6 or more uses _03, so the third pizza already celebrates with Celebrate_02.
 */
using UnityEngine;

public class PayingPatronInfinite : PayingPatron
{
    bool mHit;
    private int mEattenPizza;

    /// <summary>
    /// Replaces the base loop entirely, so there is no blinking and no idle voice. mExit is set
    /// first, so the timeout fails the patron once, whatever animation is playing.
    /// </summary>
    public override void Update()
    {
        if (mPatronExit <= Time.time && !mExit)
        {
            mExit = true;
            PatronFail();
        }
    }

    public override void PizzaDelivered()
    {
        mEattenPizza++;

        if (!mHit)
        {
            mHit = true;
            mCurrentWindow.mFloor.AddTip(mTipsForPizza);
            Signal.Send("SuccessCustomer");
        }

        string nextAnim = string.Empty;
        if (mEattenPizza < 3)
        {
            nextAnim = "Celebrate_01";
        }
        else if (mEattenPizza < 6)
        {
            nextAnim = "Celebrate_02";
        }
        else
        {
            nextAnim = "Celebrate_03";
        }

        AudioManager.Instance.PlayWindowPatronClip(mAudioKey, AudioManager.ClipType.Success);

        mAnimation.AnimationName = nextAnim;
        mAnimation.state.Complete -= CelebrateComplete;
        mAnimation.state.Complete += CelebrateComplete;

        Signal.Send<int>("AddScore", mDeliveryPayout);
        Signal.Send<Vector3, int>("PlusScore", transform.position, mDeliveryPayout);
    }

    public override void GoIdle(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        string nextAnim = string.Empty;
        if (mEattenPizza < 3)
        {
            nextAnim = "Idle_01";
        }
        else if (mEattenPizza < 6)
        {
            nextAnim = "Idle_02";
        }
        else
        {
            nextAnim = "Idle_03";
        }

        mAnimation.state.Complete -= GoIdle;
        // Starts the idle loop at a random time within Idle_01's length, whichever tier is chosen.
        mAnimation.state.SetTimeOnTrack(0, Random.Range(0.0f, mAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation("Idle_01").Duration));
        mAnimation.loop = true;
        mAnimation.AnimationName = nextAnim;
    }

    protected override void PatronExit()
    {
        mExit = true;
        Signal.Send("OpportunityCleared");
        // Only a patron who ate nothing counts as missed.
        if (!mHit)
        {
            Signal.Send<Vector3>("CustomerMissed", transform.position);
        }
        Cleanup();
    }

    /// <summary>
    /// Hides the base handler of the same name and returns to the idle tier for the current count.
    /// </summary>
    void CelebrateComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        string nextAnim = string.Empty;
        if (mEattenPizza < 3)
        {
            nextAnim = "Idle_01";
        }
        else if (mEattenPizza < 6)
        {
            nextAnim = "Idle_02";
        }
        else
        {
            nextAnim = "Idle_03";
        }

        mAnimation.state.Complete -= CelebrateComplete;
        mAnimation.AnimationName = nextAnim;
    }
}
