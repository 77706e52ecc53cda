/*
 * Runs the launch phase, from the countdown until the truck hits the building or the level ends.
 * Enter shows the money and the fling hint, clears obstacles and resets the event flags. Process
 * waits for the countdown, activates the launcher and sends "LaunchSelf", then plays pre-launch
 * voice clips at random intervals. "HitBuilding" and "BeginDecent" flag exit toward "Plinko", and
 * "EndLevel" redirects exit to "EndScreen".
 */
using System;
using UnityEngine;

public class TransRunner : StateMachine.AState
{

	//Time ranges for way VO triggered randomly.
	private const float MIN_VO_TIME = 5f;

	private const float MAX_VO_TIME = 15.0f;

    private GamePlay mGameplay;
    private UserInterfaceManager mUIManager;
    private Launcher mLauncher;

    private float mTime;
    /// <summary>
    /// The launch fires once more than this many seconds of Time.time have passed since Enter.
    /// </summary>
    private float mWaitFire = 0.5f;
    private bool[] mEvents;

	//VO
	private float prelaunchVOTimer;
	private bool hasSpoken;

    public TransRunner(GamePlay i_gameplay)
    {
        mHash = "TransRunner".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;
        mUIManager = WorldManager.Instance.mUIManager;
        mLauncher = WorldManager.Instance.mGameplayLauncher;
        mEvents = new bool[3];

        mStateMachine.AddState(this);
    }

    #region EAStates

    public override void Enter()
    {
        mExit = false;
        // Each run starts aimed at "Plinko". Only EndLevel changes this.
        mNextState = "Plinko";
        //Start Countdown to fire.
        mTime = Time.time;

        ResetEvents();

        ShadowedText text = null;

        WorldManager.Instance.mLevelManager.ShowMoney();
        WorldManager.Instance.mGameplayLauncher.ClearSecondaryFire();
        WorldManager.Instance.mObstacleManager.ClearScreen();
        WorldManager.Instance.mObstacleManager.SetActive(false);

        text = mUIManager.mHUD.TextMessage;
        text.SetText(Translator.Instance.Token("FlingHint"));
        text.SetFont(Translator.Instance.GetFont());

        text.gameObject.SetActive(true);

        Signal.AddListener<Vector3>("HitBuilding", HitBuilding);
        Signal.AddListener("BeginDecent", TransOver);
        Signal.AddListener("EndLevel", EndLevel);
		hasSpoken = false;
    }

	
    public override void Process()
    {
        // Until the launch has happened, the countdown is the only work done. This also delays any
        // exit requested during the countdown until after the launch.
        if (!mEvents[0])
        {
            CountDownUpdate();
            return;
        }

		// The clip plays whenever the timer has run out. With hasSpoken cleared in Enter, the gap
		// after the first clip of a run is 0 to 3 seconds, and later gaps are 5 to 15 seconds.
		if( prelaunchVOTimer > 0.0f )
		{
			prelaunchVOTimer -= Time.deltaTime;

		}
		else
		{
			OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.plinkoPreLaunch, 0.0f);
			SetVOTimer();
		}


		if( !mExit )
		{
			return;
		}

		Exit();
    }

    public override void Exit()
    {
        mUIManager.mHUD.TextMessage.gameObject.SetActive(false);
        Signal.RemoveListener("BeginDecent", TransOver);
        Signal.RemoveListener<Vector3>("HitBuilding", HitBuilding);
        Signal.RemoveListener("EndLevel", EndLevel);

        if (mExit)
        {
            mStateMachine.SetState(mNextState);
        }
    }

    #endregion

    private void CountDownUpdate()
    {
        //Count until we should fire. As of right now control is from code and not.
        //States or Signals.
        if ((Time.time - mTime) > mWaitFire)
        {
            mLauncher.SetActive(true);
            Signal.Send("LaunchSelf");
            mEvents[0] = true;
        }
    }

    private void ResetEvents()
    {
        for (int i = 0; i < mEvents.Length; i++)
        {
            mEvents[i] = false;
        }
    }

	private void SetVOTimer()
	{
		if(!hasSpoken)
		{
			prelaunchVOTimer = UnityEngine.Random.Range(0.0f,3.0f);
			hasSpoken = true;
		}
		else
		{
			prelaunchVOTimer = UnityEngine.Random.Range(MIN_VO_TIME,MAX_VO_TIME);
		}
	}

    private void EndLevel()
    {
        mExit = true;
        // If this arrives at any point before Exit, it overrides the Plinko target, and the level
        // skips straight to the results screen.
        mNextState = "EndScreen";
    }

    private void TransOver()
    {
        mExit = true;
        mEvents[2] = true;
    }

    //Setup Messages
    private void HitBuilding(Vector3 i_hitlocation)
    {
        mUIManager.mHUD.TextMessage.gameObject.SetActive(false);
        // Plinko.Enter reads this stored location to place the falling octopus.
        mGameplay.BuildingHitLocation = i_hitlocation;
        mEvents[1] = true;

        //Hit Building we can clear obstacles now.
        WorldManager.Instance.mObstacleManager.DestoryObstacles();
        mLauncher.SetActive(false);

        // A hit on the building ends this state the same way "BeginDecent" does.
        TransOver();
    }
}
