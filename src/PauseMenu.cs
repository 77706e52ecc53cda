/*
 * Pause overlay whose Resume, Quit and Reset buttons play the click sound and send ResumePressed,
 * QuitPressed and ResetPressed, leaving the handling to listeners.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	//=========================================================================//
	// MEMBERS
	[SerializeField]
	private UnityEngine.UI.Button mBtnQuit = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnResume = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnReset = null;

	//=========================================================================//
	// ACCESSORS
	public UnityEngine.UI.Button ButtonResume { get { return mBtnResume; } }
	public UnityEngine.UI.Button ButtonQuit { get { return mBtnQuit; } }
	public UnityEngine.UI.Button ButtonReset { get { return mBtnReset; } }

	//=========================================================================//
	// FUNCTIONS
	public void Initialize()
	{
		mBtnResume.onClick.AddListener( OnClickResume );
		mBtnQuit.onClick.AddListener( OnClickQuit );
		mBtnReset.onClick.AddListener( OnClickReset );
	}

	private void OnClickResume()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		Signal.Send( "ResumePressed" );
	}

	private void OnClickQuit()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		Signal.Send( "QuitPressed" );
	}

	private void OnClickReset()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		Signal.Send( "ResetPressed" );
	}

	public void OnEnable()
	{
		Debug.Log( "PAUSE MENU ENABLED" );
		// The back-button listener only exists while this object is enabled, so the back button
		// resumes only while the menu is showing.
		Signal.AddListener( "BackButtonPressed", OnBackButtonPressed );
	}

	public void OnDisable()
	{
		Debug.Log( "PAUSE MENU DISABLED" );
		Signal.RemoveListener( "BackButtonPressed", OnBackButtonPressed );
	}

	private void OnBackButtonPressed()
	{
		// Back acts exactly like Resume, click sound included.
		OnClickResume();
	}
}
