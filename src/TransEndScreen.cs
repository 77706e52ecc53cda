/*
 * Plays the celebration between gameplay and the results screen. Enter plays the results stinger,
 * saves the unmodified delivery-plus-tip score to the level, hides the HUD and resets and shows
 * the celebrate animator. It also moves the main camera to the celebrate view. While the state
 * runs, Process fires fireworks at random intervals. An "AnimationDone" signal flags exit, and the
 * next Process moves on to "EndScreen".
 */
using UnityEngine;

public class TransEndScreen : StateMachine.AState
{
    private HUD mHUD;
    private Animator mAnimator;

    private Transform mCameraPosition;
    private Vector3 mStartPosition;

    private float mTime;
    private float mWait;
    private float mDuration;
    private GamePlay mGameplay;

    public TransEndScreen(GamePlay i_gameplay)
    {
        mGameplay       = i_gameplay;
        // "TransEnd" is the name Plinko passes to SetState, not the class name.
        mHash           = "TransEnd".GetHashCode();
        mStateMachine   = i_gameplay.GameplayStateMachine;
        mAnimator       = WorldManager.Instance.mGameplayOctopus.mAnimatorOctopusCelebrate;
        mCameraPosition = WorldManager.Instance.mGameplayOctopus.mCelebrateCameraPosition;

        // The animator's position is captured once at construction, so every Enter puts it back at
        // that starting spot.
        mStartPosition  = mAnimator.gameObject.transform.position;
        mHUD              = WorldManager.Instance.mUIManager.mHUD;

        mDuration = WorldManager.Instance.mGameplayFireWorks[0].duration;

        mNextState = "EndScreen";
        mStateMachine.AddState(this);
    }

    #region EAStates

    public override void Enter()
    {
        FireSound();
        mExit = false;
        //Setup Firework Timer.
        //Spread random over the the fireworks time.
        mTime = Time.time;
        // The first burst comes after a random delay of 0 to half the duration of the first
        // firework entry.
        mWait = UnityEngine.Random.Range(0.0f, mDuration * 0.5f);

        int totalScore = mGameplay.DeliveryScore + mGameplay.TipScore;
        WorldManager.Instance.mBoroughManager.Borough.Level.UpdateScore(totalScore);
        mHUD.OnExit();

        mAnimator.transform.position = mStartPosition;
        mAnimator.gameObject.SetActive(true);

        WorldManager.Instance.mOctopusManager.EquipFromManager();

        Camera.main.transform.position = mCameraPosition.position;
        Camera.main.transform.rotation = mCameraPosition.rotation;

        Signal.AddListener("AnimationDone", AnimationFinish);

    }

    public override void Process()
    {
        // Unlike EndScreen, nothing caps the bursts here. They continue until the state leaves.
        if ((Time.time - mTime) > mWait)
        {
            FireWorks();
        }

        if (!mExit)
        {
            return;
        }
        Exit();
    }

    public override void Exit()
    {
        Signal.RemoveListener("AnimationDone", AnimationFinish);
        if (mExit)
        {
            mStateMachine.SetState(mNextState);
        } 
    }

    #endregion

    private void FireWorks()
    {
        mTime = Time.time;
        mWait = UnityEngine.Random.Range(0.0f, mDuration * 0.5f);
        mGameplay.FireWorks();
    }

    private void FireSound()
    {
        MusicManager.Instance.PlayStinger(MusicTrackID.RESULTS, false);
    }

    private void AnimationFinish()
    {
        mExit = true;
    }
}
