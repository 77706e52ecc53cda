/*
 * Holds inspector references to the UI of each game area and routes state-change requests to the
 * game flow state machine. OnEnter subscribes GoToState to the "GoToState" signal, and OnExit
 * removes it. OnClickSendSignal plays the button sound and sends the current hashed state as
 * "LastState" before sending "GoToState". That signal reaches JumpToState only while linked.
 * Update also refreshes an FPS readout when it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInterfaceManager : MonoBehaviour 
{
	//Global UI
	public Canvas		mCanvas;
	public Text			mFrameRate;
	public Image 		mImageSlowTime;
	public NavigationBar mNavigationBar;
	public GenericTutorialUI mTutorial;
	public PurchaseBox mPurchaseBox;
	public UnlockDialogBox mUnlockBox;


	//MainMenu UI
	public MainMenu 	 mMainMenu;

	//Garage UI
	public GameObject	mGarageUI;
	public PanelItemDetails mGaragePanelDetails;
	public PartNavigationPanel mGaragePartSelect;

	//WorldMap UI
	public GameObject	mWorldMapUI;
	public BoroughDetailsPanel	mWorldBoroughDetails;
	public ShadowedText mWorldTextHint;

	//Gameplay UI
	public GameObject	mGamepalyUI;
	public GameObject mPauseGameplay;
	public HUD			mHUD;
	public PanelEndScreen mGameplayEndScreen;

	float mFrameRateUpdate;

    public void Update()
    {    
        if( mFrameRate.gameObject.activeSelf && mFrameRateUpdate < Time.time )
        {
            // Refreshes at most every 0.25 s from the last frame's time only; deltaTime 0.02 shows
            // "FPS: 50".
            mFrameRateUpdate = Time.time + 0.25f;
            mFrameRate.text = "FPS: " + (int)( 1f / Time.deltaTime );
        }
    }

	public void OnEnter()
	{
		LinkSignals();
	}

	public void OnExit()
	{
		UnLinkSignals();
	}

	void OnClickSendSignal( string i_state )
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		Signal.Send<int>( "LastState", WorldManager.Instance.mGameFlowStateMachine.CurrentStateHashed );
		Signal.Send<string>( "GoToState", i_state );
	}

	void LinkSignals()
	{
		Signal.AddListener<string>( "GoToState", GoToState );
	}

	void UnLinkSignals()
	{
		Signal.RemoveListener<string>( "GoToState", GoToState );
	}

	void GoToState( string i_state )
	{
		WorldManager.Instance.mGameFlowStateMachine.JumpToState( i_state );
	}
}
