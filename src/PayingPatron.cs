/*
 * Window customer who waits a fixed time for pizzas and pays once enough have arrived. Start sets
 * the exit deadline and, when the window supports it, a customer light that Update turns into slow
 * and then fast blinking as the deadline nears. Each delivery plays a celebration. When it
 * completes, the patron returns to idle or, once all pizzas are in, adds tips to the floor and
 * cleans up. Missing the deadline while idle plays a fail or exit animation, and its completion
 * reports the missed customer.
 */
using UnityEngine;

public class PayingPatron : WindowPerson
{
    protected bool mCanFlash;
    public float mDuration;
    protected float mPatronExit;
    public int mNeededPizzas;
    int mCollectedPizzas;
    protected bool mExit;
    bool mPaid;
    bool mEventFlashSlow;
    bool mEventFlashFast;
    private float idleSFXDelay;
    private const float IDLE_SFX_MIN_DELAY = 1.0f;
    private const float IDLE_SFX_MAX_DELAY = 10.0f;
    public int mTipsForPizza = 5;

    public float mChanceToPlayAudioEvent = 0.4f;
    private float mOctopieVOProbability = 0.4f;

    public override void Start()
    {
        base.Start();

        // Deadline in game time; e.g. started at t=20 with mDuration 10, the patron fails at 30,
        // blinks slowly from 27 and fast from 29.
        mPatronExit = Time.time + mDuration;

        mAnimation.state.Event += AnimationEvent;
        // Flashing is enabled only if the window's skeleton has the customer light animation.
        if (mCurrentWindow.mAnimation.state.Data.SkeletonData.FindAnimation("customerWindow_on") != null)
        {
            mCanFlash = true;
            mEventFlashSlow = false;
            mEventFlashFast = false;
            mCurrentWindow.mAnimation.state.AddAnimation(0, "customerWindow_on", true, 0f);
            SetSFXTimerDelay(0f);
        }
    }

    public virtual void Update()
    {
        if(mCanFlash)
        {
            // Because of the else-if, the fast blink starts at the earliest one frame after the
            // slow one, even when both thresholds have passed.
            if(!mEventFlashSlow && mPatronExit - 3f <= Time.time)
            {
                mCurrentWindow.mAnimation.state.SetAnimation(0, "customerWindow_slowBlink", true);
                mEventFlashSlow = true;
            }
            else if (!mEventFlashFast && mPatronExit - 1f <= Time.time)
            {
                mCurrentWindow.mAnimation.state.SetAnimation(0, "customerWindow_fastBlink", true);
                mEventFlashFast = true;
            }
        }
 
        // Only an idle patron fails; during Fail or Exit the animation name differs, so a timeout
        // does not retrigger PatronFail.
        if (mPatronExit <= Time.time && mAnimation.AnimationName == "Idle" && !mExit)
        {
            PatronFail();
        }
        if (mAnimation.AnimationName == "Idle")
        {
            // Idle voice lines repeat after a random 1-10 second delay, counted down only while
            // idle.
            if (idleSFXDelay < 0f)
            {
                PlayPatronVoiceOver(AudioManager.ClipType.VOIdle);
                SetSFXTimerDelay();
            }
            else
            {
                idleSFXDelay -= Time.deltaTime;
            }
        }
    }
    public override void OnIdleBegin()
    {
        AudioManager.Instance.PlayWindowPatronClip(mAudioKey, AudioManager.ClipType.Idle);
    }

    private void SetSFXTimerDelay(float min = IDLE_SFX_MIN_DELAY)
    {
        idleSFXDelay = UnityEngine.Random.Range(min, IDLE_SFX_MAX_DELAY);
    }

    public override void PizzaDelivered()
    {
        // Deliveries beyond mNeededPizzas skip the celebration and are not counted.
        if (mNeededPizzas > mCollectedPizzas)
        {
            if(UnityEngine.Random.Range(0.0f, 1.0f) < mOctopieVOProbability)
            {
                OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.deliveredPizzaVO);
            }
            mSatisfied = true;

            PlayPatronVoiceOver(AudioManager.ClipType.VOSuccess);
            AudioManager.Instance.PlayAudio(AudioManager.Instance.mDeliveredPizza);

            // Dropping FailComplete keeps a fail already under way from ending the patron;
            // removing CelebrateComplete before adding it keeps a single subscription.
            mAnimation.state.Complete -= FailComplete;
            mCollectedPizzas++;
            mAnimation.state.Complete -= CelebrateComplete;
            mAnimation.AnimationName = "Celebrate";
            mAnimation.state.Complete += CelebrateComplete;
            if (mCanFlash)
            {
                mCurrentWindow.mAnimation.state.ClearTrack(0);
                mCurrentWindow.mAnimation.state.SetAnimation(0, "customerWindow_off", true);

                // Setting both flags stops Update from starting a blink after the light is turned
                // off.
                mEventFlashSlow = true;
                mEventFlashFast = true;
            }
        }

        // Pays exactly once, guarded by mPaid. The payout is truncated: 33 * 1.5 gives 49.
        if (mCollectedPizzas >= mNeededPizzas && !mPaid)
        {
            AudioManager.Instance.PlayWindowPatronClip(mAudioKey, AudioManager.ClipType.Success);

            mPaid = true;
            int payout = (int)(mDeliveryPayout * WorldManager.Instance.UnlockManager.DeliveryModifier);
            Signal.Send("RemoveOpportunity");
            Signal.Send<int>("AddScore", payout);
            Signal.Send<Vector3, int>("PlusScore", transform.position, payout);
            
            Signal.Send("SuccessCustomer");
        }
    }

    private void AnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        string eventName = e.Data.name;
        if(eventName == "Idle_tummyRumble" || eventName== "cowboy_idle_audio_01")
        {
            AudioManager.Instance.PlayWindowPatronClip(mAudioKey, AudioManager.ClipType.IdleEvent);
        }

        if(mAnimation.AnimationName == "Idle")
        {
        }
    }

    void CelebrateComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.state.Complete -= CelebrateComplete;
        // With all pizzas in, the tip is pizzas times mTipsForPizza (e.g. 2 * 5 = 10) and goes to
        // the floor before the patron is removed; otherwise the patron returns to Idle for the
        // next pizza.
        if (mNeededPizzas <= mCollectedPizzas)
        {

            Signal.Send("OpportunityCleared");
            mCurrentWindow.mFloor.AddTip(mCollectedPizzas * mTipsForPizza);
            Cleanup();
        }
        else
            mAnimation.AnimationName = "Idle";
    }

    void FailComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // A paid patron already sent RemoveOpportunity when it paid.
        if (!mPaid)
            Signal.Send("RemoveOpportunity");

        if(UnityEngine.Random.Range(0.0f,1.0f) < mOctopieVOProbability)
        {
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.missedACustomerVO);
        }
        mAnimation.state.Complete -= FailComplete;
        PatronExit();
    }

    protected virtual void PatronFail()
    {
        // Falls back to Exit when the skeleton has no Fail animation; either way FailComplete ends
        // the patron.
        Spine.Animation failAnimation = mAnimation.state.Data.SkeletonData.FindAnimation("Fail");
        if (failAnimation != null)
        {
            mAnimation.AnimationName = "Fail";
            AudioManager.Instance.PlayWindowPatronClip(mAudioKey, AudioManager.ClipType.Fail);
            PlayPatronVoiceOver(AudioManager.ClipType.VOFail);
        }
        else
            mAnimation.AnimationName = "Exit";
        mAnimation.state.Complete += FailComplete;
    }

    protected virtual void PatronExit()
    {
        mExit = true;
        Signal.Send("OpportunityCleared");
        Signal.Send<Vector3>("CustomerMissed",transform.position);
        Cleanup();
    }

    private void PlayPatronVoiceOver(AudioManager.ClipType clipType)
    {
        // Plays with probability mChanceToPlayAudioEvent, 0.4 by default.
        if (UnityEngine.Random.Range(0.0f, 1.0f) < mChanceToPlayAudioEvent)
        {
            AudioManager.Instance.PlayWindowPatronClip(mAudioKey, clipType);
        }
    }
}
