/*
 * Results screen shown after a level. It reveals earned cash, counts it into the bank with flying
 * money objects, shows the best score, fills the experience bar and presents new unlocks. OnEnter
 * resets state and starts a step sequence. Update then calls FireEvent, which runs one step per
 * call and advances mEvents, once mWait seconds have passed since mTime and no animation or
 * progress bar update is running. A ProgressBarUpdateComplete signal, listened for between OnEnter
 * and OnExit, triggers voice-over and, MUSIC_DELAY seconds later, the splash music.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelEndScreen : MonoBehaviour
{
	//=========================================================================//
	// CONST
	private const float MUSIC_DELAY = 3.0f;
	private static float CASH_SFX_DELAY_TIME = 0.0005f;

	//=========================================================================//
	// MEMBERS
	public BasicUIEffect mUIEffect = null;
	public Animation mAnimation = null;
	public MoveToBank mMoneyPrefab = null;
	public string mEnterAnimation = string.Empty;
	public string mExitAnimation = string.Empty;
	public UnityEngine.UI.Text mTitleText = null;
	[SerializeField]
	private ParticleSystem mParticlePrefab = null;
	[SerializeField]
	private UnityEngine.UI.Image mImageCashPrefab = null;

	[SerializeField]
	private UnityEngine.UI.Image mImageMoney = null;
	[SerializeField]
	private ProgressBar mProgressbar = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnGarage = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnReplay = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnBorough = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnNextLevel = null;
	[SerializeField]
	private UnityEngine.UI.Text mTextTotalCash = null;
	[SerializeField]
	private UnityEngine.UI.Text mTextBest = null;
	[SerializeField]
	private UnityEngine.UI.Text mTextBestLabel = null;
	[SerializeField]
	private UnityEngine.UI.Text mTextNewRecord = null;
	[SerializeField]
	private float mWait = 0.0f;

	private CurrencyManager mCurrencyManager = null;
	private StoreManager mStoreManager = null;
	private UnlockDialogBox mUnlockBox = null;
	private List<MoveToBank> mMoneyList = null;
	private string mAudioEffect = "Explosion";

	private Vector3 mMoveLocation = Vector3.zero;
	private Vector3 mTextHighScorePosition = Vector3.zero;
	private Vector3 mTextHighScoreScale = Vector3.zero;
	private Quaternion mTextHighScoreRotation = Quaternion.identity;

	private float mTime = 0.0f;
	private float mMoneyCount = 0.0f;
	private int mStartCash = 0;
	private int mCash = 0;
	private int mExp = 0;
	private int mEvents = 0;
	private int mTick = 0;
	private int mSendMoneyAmount = 0;
	private bool mUpdate = false;
	private bool mNewHighScore = false;
	private bool mFailed = false;
	private float musicDelayCountdown = 0.0f;
	private bool musicPlaying;
	private bool progressBarComplete = false;
	private float cashSFXDelay = 0.0f;

	//=========================================================================//
	// ACCESSORS
	public UnityEngine.UI.Button BtnGarage { get { return mBtnGarage; } }
	public UnityEngine.UI.Button BtnReplay { get { return mBtnReplay; } }
	public UnityEngine.UI.Button BtnNextLevel { get { return mBtnNextLevel; } }
	public UnityEngine.UI.Button BtnBorough { get { return mBtnBorough; } }

	//=========================================================================//
	// FUNCTIONS
	private void Update()
	{
		// The music timer only runs after OnProgressBarComplete. PlayMusic sets musicPlaying, so
		// the music starts once per completion.
		if( progressBarComplete == true )
		{
			if( musicDelayCountdown > 0.0f )
			{
				musicDelayCountdown -= Time.deltaTime;
			}
			else if( musicPlaying == false )
			{
				PlayMusic();
			}
		}

		// Holds the step sequence while an animation or the progress bar is running, so step 4
		// sees the bar's final state.
		if ( ( mAnimation != null && mAnimation.isPlaying ) || mProgressbar.Updating == true )
		{
			return;
		}

		if ( mUpdate )
		{
			if ( ( Time.time - mTime ) > mWait )
			{
				FireEvent();
			}
		}
	}

	private void PlayMusic()
	{
		AmbientAudioManager.Instance.Stop();
		MusicManager.Instance.PlayMusic( MusicTrackID.SPLASH );	
		musicPlaying = true;
	}

	public void Initialize()
	{
		mCurrencyManager = WorldManager.Instance.mCurrencyManager;

		mStoreManager = WorldManager.Instance.mStoreManager;
		mUnlockBox = WorldManager.Instance.mUIManager.mUnlockBox;

		mBtnGarage.onClick.AddListener( OnClickStore );
		mBtnReplay.onClick.AddListener( OnClickReplay );

		mTextHighScorePosition = mTextBest.transform.position;
		mTextHighScoreRotation = mTextBest.transform.rotation;
		mTextHighScoreScale = mTextBest.transform.localScale;

		mMoneyList = new List<MoveToBank>();

		mProgressbar.Initialize();
	}

	public void Pause( bool i_value )
	{
		// Pausing stops step sequencing and the bar. Resuming sets mUpdate even after the sequence
		// has ended; the default step then clears it again.
		mUpdate = !i_value;
		mProgressbar.Pause( i_value );
	}

	public void OnEnter( int i_moneyMade, int i_expMade, bool i_failed = false, bool useBest = false )
	{
		mFailed = i_failed;
		if ( i_failed )
		{
			MusicManager.Instance.PlayStinger( MusicTrackID.RESULTS_LOSE, false );
			// The title is set to a translation key and translated, then uppercased. The
			// uppercased text is stored back as PostTranslation.
			mTitleText.text = "NiceTryHeader";
		}
		else
		{
			mTitleText.text = "AwesomeJobheader";
		}

		mTitleText.GetComponent<TextTranslator>().Translate();

		gameObject.SetActive( true );
		mTitleText.text = mTitleText.text.ToUpper();
		mTitleText.GetComponent<TextTranslator>().PostTranslation = mTitleText.text;

		mProgressbar.OnEnter( useBest );

		mStartCash = mCurrencyManager.Currency;
		mCash = i_moneyMade;
		mExp = i_expMade;
		mEvents = 0;
		// mTick starts at 5, so the first cash step spawns a money object at once.
		mTick = 5;
		mMoneyCount = 0;

		mNewHighScore = false;
		mTime = Time.time;

		mTextNewRecord.gameObject.SetActive( false );
		mTextBestLabel.gameObject.SetActive( true );
		mTextTotalCash.text = string.Empty;
		mTextBest.text = string.Empty;
		mTextBest.transform.position = mTextHighScorePosition;
		mTextBest.transform.rotation = mTextHighScoreRotation;
		mTextBest.transform.localScale = mTextHighScoreScale;

		// The score is recorded first. A new high score is therefore detected when the money
		// earned equals the stored best afterwards, which also holds when it only equals the old
		// best.
		WorldManager.Instance.mBoroughManager.Borough.Level.UpdateScore( i_moneyMade );
		if ( i_moneyMade == WorldManager.Instance.mBoroughManager.Borough.Level.HighScore )
		{
			mNewHighScore = true;
		}

		if ( mAnimation != null && mAnimation.GetClip( mEnterAnimation ) != null )
		{
			mAnimation.Play( mEnterAnimation );
		}

		mUpdate = true;

		//Wait to show signal animation till progress bar has updated
		Signal.AddListener( "ProgressBarUpdateComplete", OnProgressBarComplete );
		progressBarComplete = false;
		musicPlaying = false;
		musicDelayCountdown = MUSIC_DELAY;
	}

	private void OnProgressBarComplete()
	{
		if ( mFailed == true )
		{
			OctopieVOManager.Instance.PlayVOClip( OctopieVOManager.Instance.resultsScreenNegative, 1.0f );
		}
		else
		{
			OctopieVOManager.Instance.PlayVOClip( OctopieVOManager.Instance.resultsScreenPositive, 1.0f );
		}
		musicPlaying = false;
		musicDelayCountdown = MUSIC_DELAY;
		progressBarComplete = true;
	}

	public void OnExit()
	{
		Signal.RemoveListener( "ProgressBarUpdateComplete", OnProgressBarComplete );
		// Without an Animation the panel closes at once. With one, only the exit clip is played
		// here, and Exit is left to another caller.
		if ( mAnimation == null )
		{
			Exit();
		}
		else if ( mAnimation.GetClip( mExitAnimation ) != null )
		{
			mAnimation.Play( mExitAnimation );
		}
	}

	public void Exit()
	{
		// Destroys any money objects still flying and drops the AddToBank listener before the
		// panel is deactivated.
		RemoveOldMoney();
		Signal.RemoveListener<int>( "AddToBank", AddToBank );
		gameObject.SetActive( false );
	}

	public void PlayAudio()
	{
		AudioManager.Instance.PlayAudioClip( AudioManager.Instance.mSFXClip );
	}

	private void RemoveOldMoney()
	{
		for ( int i = 0; i < mMoneyList.Count; i++ )
		{
			if ( mMoneyList[i] != null )
			{
				Destroy( mMoneyList[i].gameObject );
			}
		}
		mMoneyList.Clear();
	}

	private void FireEvent()
	{
		// Steps: 0 reveals cash, 1 counts it into the bank, 2 shows the best score, 3 starts the
		// experience bar, 4 handles unlocks, and any later step ends updating. Each completed step
		// increments mEvents; the counting step returns early so it repeats.
		switch ( mEvents )
		{
			case 0:
				{
					// Listens for AddToBank while the money flies; mMoneyCount holds the amount
					// still to send.
					Signal.AddListener<int>( "AddToBank", AddToBank );
					AudioManager.Instance.PlayEffect( 2, mAudioEffect );
					BasicUIEffect effect = GameObject.Instantiate( mUIEffect, Vector3.zero, Quaternion.identity );
					effect.transform.SetParent( transform );
					effect.RectTrans.anchoredPosition = mTextTotalCash.rectTransform.anchoredPosition;
					effect.Burst();

					mTextTotalCash.text = mCash.ToString();
					mMoneyCount = mCash;
					mTime = Time.time;
					break;
				}
			case 1:
				{
					if ( mMoneyCount > 0 )
					{
						// The chunk size shrinks as the remainder falls. For 1234 it sends one 500
						// to 734, thirteen 50s to 84, sixteen 5s to 4, then four 1s. mTime isn't
						// reset in this step, so a chunk goes out each frame.
						int sendCount = 1;
						if ( mMoneyCount > 1000 )
						{
							sendCount = 500;
						}
						else if ( mMoneyCount > 100 )
						{
							sendCount = 50;
						}
						else if ( mMoneyCount > 5 )
						{
							sendCount = 5;
						}
						mMoneyCount -= sendCount;
						mSendMoneyAmount += sendCount;
						// Chunks build up in mSendMoneyAmount. One money object carries them on
						// every sixth call, as mTick runs from 0 to 5, and flies from mImageMoney
						// to the bank text.
						if ( mTick >= 5 )
						{
							mTick = 0;
							MoveToBank money = GameObject.Instantiate( mMoneyPrefab );
							money.SetAmount( mSendMoneyAmount );
							money.transform.SetParent( transform );
							money.transform.position = mImageMoney.transform.position;
							money.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
							money.SetTarget( WorldManager.Instance.mUIManager.mNavigationBar.TextBank.transform.position );
							money.gameObject.SetActive( true );
							mMoneyList.Add( money );
							mSendMoneyAmount = 0;

							PlayCashRegisterSFX();
						}
						else
						{
							mTick++;
						}
						return;
					}
					else
					{
						// When the count runs out, the listener is dropped and the bank is set to
						// the starting cash plus earnings, replacing whatever AddToBank added.
						Signal.RemoveListener<int>( "AddToBank", AddToBank );
						mCurrencyManager.SetAmount( mStartCash + mCash );
						WorldManager.Instance.mUIManager.mNavigationBar.TextBank.text = ( mStartCash + mCash ).ToString();
					}
					break;
				}
			case 2:
				{
					mTextBest.text = WorldManager.Instance.mBoroughManager.Borough.Level.HighScore.ToString();
					// For a new best, the default clip of mAnimation plays. NewHighScore is only
					// sent when the level wasn't failed.
					if ( mNewHighScore )
					{
						if ( mAnimation != null )
						{
							mAnimation.Play();
						}
						if ( mFailed == false )
						{
							Signal.Send( "NewHighScore" );
						}	
					}
					mTime = Time.time;
					break;
				}
			case 3:
				{
					mTextBest.gameObject.SetActive( true );
					// Update waits while the bar is updating, so step 4 runs after the experience
					// has been applied.
					mProgressbar.StartProgress( mExp );
					mTime = Time.time;
					break;
				}
			case 4:
				{
					// The tutorial is only set if it hasn't been shown. The bar's unlock flag is
					// only cleared when the store returns unlocks for the bar's level.
					if ( mProgressbar.NewUnlock )
					{
						if ( !WorldManager.Instance.mTutorialManager.HasShownTutorial( GenericTutorialUI.Tutorial.StoreUnlock ) )
						{
							WorldManager.Instance.mTutorialManager.SetTutorial( GenericTutorialUI.Tutorial.StoreUnlock );
						}
						object[] items = null;
						if ( mStoreManager.NewUnlock( ref items, mProgressbar.Level ) )
						{
							mUnlockBox.ConvertObjectsToNewUnlocks( items );
							mProgressbar.NewUnlock = false;
						}
					}
					break;
				}
			default:
				{
					mUpdate = false;
					break;
				}
		}
		mEvents++;
	}

	private void AddToBank( int i_value )
	{
		mCurrencyManager.AddAmount( i_value );
	}

	private void OnClickStore()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		Signal.Send( "StorePressed" );
	}

	private void OnClickReplay()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		Signal.Send( "ResetPressed" );
	}

	private void PlayCashRegisterSFX()
	{
		AudioManager.Instance.PlayEffect( 1, "MoneyCount" );
	}
}
