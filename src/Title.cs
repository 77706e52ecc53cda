/*
 * Runs the title screen state: it shows the menu and scenes, plays the title music, places the
 * camera and waits for Play or Shop, which set the next state to World or to Garage. While it
 * waits, a voice line plays every 5 to 10 seconds. After a choice, Process keeps running until the
 * menu animator stops, and then calls Exit, which hands over to the chosen state.
 */
using UnityEngine;

public class Title : StateMachine.AState
{
    private const float MAX_VO_WAIT_TIME = 10.0f;
    private const float MIN_VO_WAIT_TIME = 5.0f;

    private WorldManager mWorldManager;
    private UserInterfaceManager mUIManager;
    private MainMenu mMainMenu;
    
    private GameObject mMainMenuScene;
    private GameObject mGarageScene;
    private Transform mCameraTrans;

    private AudioClip mPlayClip;
    private AudioClip mWaitingForClip;
    /// <summary>
    /// Seconds until the next voice line; Process counts it down and ResetVOTimer refills it.
    /// </summary>
    private float voTimer;

    public Title(StateMachine i_statemachine, WorldManager i_worldmanager)
    {
        mHash = "Title".GetHashCode();
        mStateMachine = i_statemachine;
        mWorldManager = i_worldmanager;
        mUIManager = mWorldManager.mUIManager;

        mMainMenu = mUIManager.mMainMenu;
        mMainMenu.Initialize();
        mUIManager.mNavigationBar.Initialize();
        
        mGarageScene = mWorldManager.mGarageScene;
        mMainMenuScene = mWorldManager.mMainMenuScene;
        mCameraTrans = mWorldManager.mMainMenuCameraPosition;

        // randomize the VO to play on title
        mPlayClip = OctopieVOManager.Instance.titleScreenVO[Random.Range(0, OctopieVOManager.Instance.titleScreenVO.Length)];
        mWaitingForClip = OctopieVOManager.Instance.titleScreenWaitingForVO;

        mStateMachine.AddState(this);
    }

    public override void Enter()
    {
        mExit = false;

        Signal.AddListener("PlayPressed", GotoWorldMap);
        Signal.AddListener("ShopPressed", GotoShop);
        Signal.AddListener("MoreNickPressed", MoreNick);

        mGarageScene.SetActive(true);
        mMainMenuScene.SetActive(true);
        mMainMenu.OnEnter();

		MusicManager.Instance.PlayMusic(MusicTrackID.SPLASH);
		AmbientAudioManager.Instance.Stop();
                
        Camera.main.transform.position = mCameraTrans.position;
        Camera.main.transform.rotation = mCameraTrans.rotation;

        ResetVOTimer();
    }

    /// <summary>
    /// Idle voice lines continue during the exit animation, so one can still start after Play or
    /// Shop is pressed.
    /// </summary>
    public override void Process()
    {
        if (!mExit || mMainMenu.Animator.isPlaying)
        {
            if (voTimer > 0.0f)
            {
                voTimer -= Time.deltaTime;
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so the two clips have an
                // equal chance.
                if (Random.Range(0, 2) == 0)
                {
                    OctopieVOManager.Instance.PlayVOClip(mPlayClip, 0.0f);
                }
                else
                {
                    OctopieVOManager.Instance.PlayVOClip(mWaitingForClip, 0.0f);
                }
				ResetVOTimer();
            }

            return;
        }
        
        Exit();
    }

    public override void Exit()
    {
        mMainMenuScene.SetActive(false);
        mMainMenu.EnableOptions(false);
		mMainMenu.OnExit();
        
        Signal.RemoveListener("PlayPressed", GotoWorldMap);
        Signal.RemoveListener("ShopPressed", GotoShop);
        Signal.RemoveListener("MoreNickPressed", MoreNick);

        // The state changes only after a button has set mExit; a call without it only cleans up.
        if (mExit && mNextState != string.Empty)
            mStateMachine.SetState(mNextState);
    }
    
    #region UIButton_OnClickEvents
    private void GotoShop()
    {
        mMainMenu.OnExit();
        mNextState = "Garage";
        UpsightWrapper.EnterShopScreen();
        mExit = true;
    }

    private void GotoWorldMap()
    {
        mMainMenu.OnExit();
        mNextState = "World";
        mExit = true;
    }

    private void MoreNick()
    {
        UpsightWrapper.MoreNickClick();
    }
    #endregion

    private void ResetVOTimer()
    {
        voTimer = Random.Range(MIN_VO_WAIT_TIME, MAX_VO_WAIT_TIME);
    }
}
