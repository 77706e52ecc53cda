/*
 * Extends the window person for enemies. It hooks Spine events on start, tracks whether the enemy
 * is acting as a patron, which switches between the Idle and Idle2 loops, and plays idle voice
 * lines at random intervals. Defeat runs DefeatComplete, which starts a looping Dizzy; when Dizzy
 * completes, the window closes and its reopen time is set from mDefeatDelay. DeliveryComplete
 * closes the window and cleans up. SetAsPatron first detaches any pending completion handlers, so
 * a stale one cannot follow the switch.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class WindowEnemy : WindowPerson
{
    public float mChanceToPlayAudioEvent = 0.4f;
    /// <summary>
    /// Seconds the window stays closed after defeat; Window.EnemyAsPatron may add its disable timer
    /// to this.
    /// </summary>
    public float mDefeatDelay;
    [SerializeField]
    protected int mPizzaPayout;
    /// <summary>
    /// When true, the enemy loops Idle2 and its window treats it as a patron.
    /// </summary>
    protected bool mPatron;
    protected Window.EnemyType mType;
    protected bool mAttackEvent;

    public Window.EnemyType EnemyType
    {
        get
        {
            return mType;
        }
        set
        {
            mType = value;
        }
    }

    public bool Patron
    {
        get
        {
            return mPatron;
        }
    }

    private const float IDLE_SFX_MIN_DELAY = 1f;
    private const float IDLE_SFX_MAX_DELAY = 10f;

    private float idleSFXDelay;

    #region MonoBehaviour
    public override void Start()
    {
        base.Start();
        if (mAnimation.state.Data.SkeletonData.FindEvent("Attack") != null)
        {
            // This records whether the skeleton data defines an Attack event.
            mAttackEvent = true;
        }

        mAnimation.state.Event += AnimationEvent;

        // The first delay can be anything from 0 to 10 s, while later ones run from 1 to 10 s.
        SetSFXTimerDelay(0);
    }

    public virtual void SetAsPatron(bool i_value)
    {
        // All four completion handlers are detached first; detaching one that is not attached does
        // nothing.
        mAnimation.state.Complete -= GoIdle;
        mAnimation.state.Complete -= DefeatComplete;
        mAnimation.state.Complete -= DeliveryComplete;
        mAnimation.state.Complete -= DizzyComplete;
        mPatron = i_value;

        if (mPatron)
        {
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0,"Idle2", true);
        }
        else
        {
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0,"Idle", true);
        }
    }

    public  virtual void Update()
    {
        // Voice lines are timed only while an idle loop plays, and the countdown pauses during
        // other animations. With a 3 s delay, about 3 s of idle frames pass before a 0.4 chance to
        // play a line and a new 1 to 10 s delay.
        if (mAnimation.AnimationName == "Idle" || mAnimation.AnimationName == "Idle2")
        {
            if (idleSFXDelay < 0)
            {
                PlayEnemyVoiceOver(AudioManager.ClipType.VOIdle);
                SetSFXTimerDelay();
                return;
            }
            else
            {
                idleSFXDelay -= Time.deltaTime;
            }
        }
    }
    #endregion MonoBehaviour

    #region WindowEnemy

    /// <summary>
    /// WindowPerson.Start hooks this to the completion of Enter. It unhooks itself, then loops Idle
    /// for an enemy or Idle2 for one acting as a patron.
    /// </summary>
    public override void GoIdle(AnimationState state, int trackIndex, int loopCount)
    {

        mAnimation.state.Complete -= GoIdle;
        if(!mPatron)
        {
            mAnimation.loop = true;
            mAnimation.AnimationName = "Idle";
            // A random start time, set once Idle plays, desynchronises the idle loops of enemies
            // spawned together.
            mAnimation.state.SetTimeOnTrack(0,Random.Range(0.0f, mAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation("Idle").Duration));
        }
        else
        {
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0,"Idle2", true);
        }
        OnIdleBegin();
    }
    void SetSFXTimerDelay(float min = 1f)
    {
        idleSFXDelay = Random.Range(min, IDLE_SFX_MAX_DELAY);
    }
    void PlayEnemyVoiceOver(AudioManager.ClipType clipType)
    {
        // With the default 0.4, about two in five elapsed timers play a line.
        if(Random.Range(0.0f, 1f) < mChanceToPlayAudioEvent)
        {
            AudioManager.Instance.PlayWindowEnemyClip(mAudioKey, clipType);
        }
    }
    #endregion WindowEnemy

    #region WindowPerson

    protected virtual void AnimationEvent(AnimationState state, int trackIndex, Event e)
    {

    }

    protected virtual void FireUniqueAttack()
    {

    }

    protected void OnAttack()
    {
        AudioManager.Instance.PlayWindowEnemyClip (mAudioKey, AudioManager.ClipType.VOAttack);
    }

    protected virtual void DefeatComplete(AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.state.Complete -= DefeatComplete;
        // Dizzy loops, so Complete fires at the end of every cycle. DizzyComplete unhooks itself
        // on the first one, so the window closes after one Dizzy cycle, and the -= before += keeps
        // it from being attached twice.
        mAnimation.state.SetAnimation(0, "Dizzy", true);
        mAnimation.state.Complete -= DizzyComplete;
        mAnimation.state.Complete += DizzyComplete;
    }

    private void DizzyComplete(AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.state.Complete -= DizzyComplete;
        mCurrentWindow.CloseWindow();
        // For example, a Dizzy ending at t=20 with a defeat delay of 3 plus a disable timer of 2
        // lets the window reopen after t=25.
        mCurrentWindow.mReOpenTime = Time.time + mDefeatDelay;
    }

    protected virtual void DeliveryComplete(AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.state.Complete -= DeliveryComplete;
        mCurrentWindow.CloseWindow();
        // The base Cleanup leads to RemovePatron, which closes the window again and destroys this
        // person.
        Cleanup();
    }
    #endregion WindowPerson
}
