/*
 * Drives the in-level heads-up display: cash, customer count, missed-customer faces, ink count,
 * secondary-fire icon and the pause menu. Initialize caches the level manager and launcher from
 * WorldManager and hooks the pause button. OnEnter then subscribes to game signals and resets the
 * counters, and Exit removes the same subscriptions. Signal handlers update private counters and
 * rewrite the text fields from them. Pausing sets Time.timeScale to zero, stores and disables the
 * launcher, and swaps the gameplay layer for the pause menu until ResumePressed arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
	public Camera   mUICamera;
	public Animation mAnimation;
	public string mEnterAnimation;
	public string mExitAnimation;

	[SerializeField]
	private GameObject mGameplay;
	[SerializeField]
	private PauseMenu mPauseMenu;
	[SerializeField]
	private MissedCustomerIcon[] mMissedIcons;
	[SerializeField]
	private CollectedTip[] mCollectTipPool; // Object pool of collected tips

	// Buttons
	[SerializeField]
	private Button mBtnPause;

	// Images
	[SerializeField]
	private Image mImageCustomers;
	[SerializeField]
	private Image mImageBuildingSegment;
	[SerializeField]
	private Image[] mImagesMissedCustomers;
	[SerializeField]
	private Image mImageFade;

	// Text Fields
	[SerializeField]
	private Text mTextBank;
	[SerializeField]
	private Text mTextCustomers;
	[SerializeField]
	private Text mTextBuildLevel;
	[SerializeField]
	private ShadowedText mTextMessage;
	[SerializeField]
	private Text mInkText;

	// Power ups
	[SerializeField]
	private GameObject mInkContainer;
	[SerializeField]
	private GameObject mInkIcon;
	[SerializeField]
	private GameObject mRainbowIcon;
	[SerializeField]
	private GameObject mEggIcon;

	private LevelManager mLevelManager;
	private Launcher mLauncher;

	/// <summary>
	/// True while the pause menu is up; OnBackButtonPressed checks it so a second back press or app
	/// pause does not pause again.
	/// </summary>
	private bool mPaused;

	// Misc
	private int mCash;
	private int mCustomers;
	private int mCurrentSegment;
	private int mInk;
	private int mCollectedTipIndex;
	/// <summary>
	/// Launcher state at the moment of pausing, restored by ResumeGame so a launcher that was off
	/// stays off.
	/// </summary>
	private bool mLauncherActive;
	/// <summary>
	/// Set by EndLevel; while it is true, showing the third missed face (index 2) sends
	/// FailedLevel.
	/// </summary>
	private bool mEndLevel;

	public PauseMenu PauseScreen { get { return mPauseMenu; } }

	public Button ButtonPause { get { return mBtnPause; } } 
	
	public Image ImageCustomers { get { return mImageCustomers; } }
	public Image ImageBuildingSegment { get { return mImageBuildingSegment; } }
	public Image[] ImagesMissedCustomers { get { return mImagesMissedCustomers; } }

	public ShadowedText TextMessage { get { return mTextMessage; } }
	public Text TextBank { get { return mTextBank; } }
	public Text TextBuildingSegment { get { return mTextBuildLevel; } }
	public Text TextCustomers { get { return mTextCustomers; } }
	public int Cash { get { return mCash; } }

	public Text InkText { get { return mInkText; } }

	public void Initialize()
	{
		mLevelManager = WorldManager.Instance.mLevelManager;
		mLauncher = WorldManager.Instance.mGameplayLauncher;

		mPauseMenu.Initialize();

		mBtnPause.onClick.AddListener(OnClickPause);
	}
		
	/// <summary>
	/// Pairs with Exit. Every listener added here has to be removed there, or it would fire again
	/// on the next entry.
	/// </summary>
	public void OnEnter()
	{
		Signal.AddListener<int>("AddMoney", AddCash);
		Signal.AddListener <int>("PossibleCustomers", PossibleCustomers);
		Signal.AddListener("RemoveOpportunity", RemoveCustomer);
		Signal.AddListener("ResumePressed", ResumeGame);
		Signal.AddListener("CurrentFloor", NextSegment);
		Signal.AddListener<int>("UpdateInk", UpdateInkCount);
		Signal.AddListener<Launcher.SecondaryFire, bool>("SecondaryFire", SecondaryFire);
		Signal.AddListener<int, Vector2>("MissedCustomer", MissedIcon);
		Signal.AddListener<Vector3>("CollectedTip", CollectedTip);
		Signal.AddListener("BackButtonPressed", OnBackButtonPressed);
		Signal.AddListener("AppPause", OnBackButtonPressed);
		mPaused = false;

		// Do this so we know everything is disabled
		for (int i = 0; i < mMissedIcons.Length; i++)
		{
			mMissedIcons[i].gameObject.SetActive(false);
		}
		mInkContainer.SetActive(false);

		// Hides every tip in the pool and rewinds the slot index, so a new level starts from slot
		// 0 with no tips left over.
		OnEnterMoneyPool();

		gameObject.SetActive(true);
		mGameplay.SetActive(true);
		mPauseMenu.gameObject.SetActive(false);

		mCurrentSegment = 0;
		mCash = 0;
		mCustomers = 0;

		UpdateCash();
		UpdateCustomers();		

		if (mAnimation != null)
		{
			mAnimation.Play(mEnterAnimation);
		}
	}

	/// <summary>
	/// When an exit animation is set, Exit is not called here, so the signal listeners stay
	/// registered and the object stays active until something calls Exit.
	/// </summary>
	public void OnExit()
	{
		if (mAnimation == null)
		{
			Exit();
		}
		else
		{
			mAnimation.Play(mExitAnimation);
		}

	}

	public void Exit()
	{
		Signal.RemoveListener<int>("PossibleCustomers", PossibleCustomers);
		Signal.RemoveListener("RemoveOpportunity", RemoveCustomer);
		Signal.RemoveListener<int>("AddMoney", AddCash);
		Signal.RemoveListener("ResumePressed", ResumeGame);
		Signal.RemoveListener("CurrentFloor", NextSegment);
		Signal.RemoveListener<int>("UpdateInk", UpdateInkCount);
		Signal.RemoveListener<Launcher.SecondaryFire, bool>("SecondaryFire", SecondaryFire);
		Signal.RemoveListener <int, Vector2>("MissedCustomer", MissedIcon);
		Signal.RemoveListener <Vector3>("CollectedTip", CollectedTip);
		Signal.RemoveListener("BackButtonPressed", OnBackButtonPressed);
		Signal.RemoveListener("AppPause", OnBackButtonPressed);
		gameObject.SetActive(false);
		mPaused = false;
	}
		
	public void EnablePauseMenu(bool i_value)
	{
		mPaused = i_value;
		if(i_value)
		{
			mGameplay.SetActive(false);
			mPauseMenu.gameObject.SetActive(true);
		}
		else
		{
			mGameplay.SetActive(true);
			mPauseMenu.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Takes -1 to hide every face, or an index to show that one face; other faces are left as they
	/// are, so callers show them one index at a time. Any value at or past the array length is only
	/// logged. Example: with three images, 2 shows the third face and, while mEndLevel is set,
	/// sends FailedLevel.
	/// </summary>
	public void SetMissedCustomers(int i_missed)
	{
		if (i_missed >= mImagesMissedCustomers.Length)
		{
			Debug.Log("Missed customers larger then image array");
			return;
		}


		if(i_missed == -1)
		{
			for(int i = 0; i < mImagesMissedCustomers.Length; ++i)
			{
				mImagesMissedCustomers[i].gameObject.SetActive(false);
			}
		}
		else
		{
			mImagesMissedCustomers[i_missed].gameObject.SetActive(true);
		}

		// Failing level
		if(mEndLevel)
		{
			if(i_missed == 2)
			{
				Signal.Send("FailedLevel");
			}
		}

	}

	public void UpdateMissedCustomerImage(int i_index)
	{
		SetMissedCustomers(i_index);
	}

	public void EndLevel(bool i_value)
	{
		mEndLevel = i_value;

		if(mImageFade != null)
		{
			mImageFade.gameObject.SetActive(i_value);
		}
	}

	/// <summary>
	/// Round-robin over the pool: with four tips, the fifth call wraps to slot 0 and reuses the
	/// oldest tip. The pool must hold at least one tip, or reading slot 0 throws.
	/// </summary>
	private CollectedTip GetCollectTip()
	{
		if(mCollectedTipIndex >= mCollectTipPool.Length)
		{
			mCollectedTipIndex = 0;
		}

		CollectedTip tip = mCollectTipPool[mCollectedTipIndex];
		mCollectedTipIndex++;
		return tip;
	}
	private void OnEnterMoneyPool()
	{
		mCollectedTipIndex = 0;

		for(int i = 0; i < mCollectTipPool.Length; ++i)
		{
			mCollectTipPool[i].gameObject.SetActive(false);
		}

	}
	private void UpdateCustomers()
	{
		mTextCustomers.text = mCustomers.ToString();
	}
		
	private void UpdateCash()
	{
		mTextBank.text = mCash.ToString();
	}

	private void OnClickPause()
	{
		AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
		Time.timeScale = 0;
		// Read before disabling, or the saved value would always be false and ResumeGame would
		// leave the launcher off.
		mLauncherActive = mLauncher.Active;
		mLauncher.SetActive(false); // disables, keeps in memory, so when we activate it again it doesnt reload the slingshot
		Signal.Send("PausePressed");
		EnablePauseMenu(true);
	}

	private void CollectedTip(Vector3 i_pos)
	{
		GetCollectTip().SetTarget(mTextBank.rectTransform, i_pos); 
	}

	/// <summary>
	/// i_number indexes both mMissedIcons and mImagesMissedCustomers, so it must be valid in both
	/// arrays.
	/// </summary>
	private void MissedIcon(int i_number, Vector2 i_viewport)
	{
		// Path through the pool.
		MissedCustomerIcon missedIcon = mMissedIcons[i_number];
		missedIcon.gameObject.SetActive(true);
		missedIcon.transform.SetParent(transform); // For display purposes temporarily

		Rect rect = GetComponent<RectTransform>().rect;

		// Viewport coordinates run from 0 to 1, and these lines map them onto offsets from the
		// middle of the HUD rect. Example: viewport (0.75, 0.25) on an 800x600 rect gives x =
		// 0.25*800 = 200 and y = (0.5-0.75)*600 = -150.
		float x = i_viewport.x - 0.5f;
		x = rect.width * x;

		float y = .5f - (1f - i_viewport.y);
		y = rect.height * y;

		missedIcon.RecTrans.anchoredPosition = new Vector2(x, y);

		var faceTarget = mImagesMissedCustomers[i_number];
		
		// SetParent without a second argument keeps the world position just set, so the icon stays
		// at the computed spot while moving under the faces' parent.
		missedIcon.transform.SetParent(faceTarget.transform.parent);
		missedIcon.Initialize(faceTarget, i_number);
	}
		
	private void PossibleCustomers(int i_value)
	{
		mCustomers = i_value;
		UpdateCustomers();
	}

	private void RemoveCustomer()
	{
		mCustomers--;
		UpdateCustomers();
	}

	private void NextSegment()
	{
		mCurrentSegment++;
	}

	private void ResumeGame()
	{
		mPaused = false;
		Time.timeScale = 1;
		mLauncher.SetActive(mLauncherActive);
		EnablePauseMenu(false);
	}

	private void AddCash(int i_amount)
	{
		mCash += i_amount;
		UpdateCash();
	}

	private void UpdateInkCount(int i_amount)
	{
		mInk = i_amount;
		UpdateInk();
	}

	/// <summary>
	/// All three icons are hidden first, so afterwards exactly one is visible, or none for any
	/// other type.
	/// </summary>
	private void SecondaryFire(Launcher.SecondaryFire type, bool value)
	{
		mInkIcon.SetActive(false);
		mRainbowIcon.SetActive(false);
		mEggIcon.SetActive(false);

		switch (type)
		{
			case Launcher.SecondaryFire.Chicken:
				mEggIcon.SetActive(true);
				break;
			case Launcher.SecondaryFire.RainbowTrout:
				mRainbowIcon.SetActive(true);
				break;
			case Launcher.SecondaryFire.Squid:
				mInkIcon.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// OnEnter hides the container but does not reset mInk; the container reappears on the next
	/// UpdateInk signal with a non-zero amount.
	/// </summary>
	private void UpdateInk()
	{
		mInkText.text = mInk.ToString();
		if(mInk == 0)
		{
			mInkContainer.SetActive(false);
		}
		else
		{
			mInkContainer.SetActive(true);
		}
	}


	/// <summary>
	/// Both the back button and the AppPause signal land here. They pause only when the game is not
	/// already paused and no tutorial is on screen, so this path does not open the pause menu over
	/// a tutorial.
	/// </summary>
	private void OnBackButtonPressed()
	{
		if (mPaused == false && WorldManager.Instance.mTutorialManager.Showing == false)
		{
			OnClickPause();
		}
	}
}
