/*
 * Base class for people shown in a window. Start plays Enter once and hooks GoIdle to its
 * completion, which switches to a looping Idle at a random point. PlacePerson calls SetWindow
 * before Start runs, so the removal paths can report back through RemovePatron. Subclasses add
 * behaviour through SpecificStart, PizzaDelivered and OnIdleBegin.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;

public class WindowPerson : MonoBehaviour
{
    protected Window mCurrentWindow;
    protected bool mSatisfied;
    public SkeletonAnimation mAnimation;
    public int mDeliveryPayout;
    public string mAudioKey;

    public bool Satisfied
    {
        get
        {
            return mSatisfied;
        }
    }

    // Use this for initialization
    public virtual void Start ()
    {
        mSatisfied = false;
        mAnimation.loop = false;
        mAnimation.AnimationName = "Enter";

        mAnimation.state.Complete += GoIdle;
        SpecificStart();
	}

    #region Method Declarations
    /*               Visible to Children            */
    public virtual void Cleanup()
    {
        ImmediateRemove(); 
    }

    public void ImmediateRemove()
    {
        // A person with no window set is left untouched.
        if (mCurrentWindow != null)
        {
            mCurrentWindow.RemovePatron();
        }
    }

    public virtual void SpecificStart()
    {

    }

    public virtual void PizzaDelivered()
    {

    }

    public void SetWindow(Window window)
    {
        mCurrentWindow = window;
    }

    public  virtual void GoIdle(AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.state.Complete -= GoIdle;
        // The random start point falls within Idle's length, so people who appear together do not
        // idle in lockstep.
        mAnimation.state.SetTimeOnTrack(0,Random.Range(0.0f, mAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation("Idle").Duration));
        mAnimation.loop = true;
        mAnimation.AnimationName = "Idle";
        OnIdleBegin();
    }

    public virtual void OnIdleBegin()
    {
        
    }

    public void FinishExit(AnimationState state, int trackIndex, int loopCount)
    {

        mAnimation.state.Complete -= FinishExit;
        // The object is hidden first, and RemovePatron on the window then destroys it and closes
        // the window.
        gameObject.SetActive(false);
        mCurrentWindow.RemovePatron();
    }
    #endregion Method Declarations


}
