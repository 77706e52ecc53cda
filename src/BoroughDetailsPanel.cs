/*
 * Shows the details of the borough currently held by the borough manager and lets the player step
 * between boroughs or start one. Initialize caches the world manager's borough manager and
 * world-map path finder and wires the three buttons, so it must run before OnEnter or any click,
 * since those read the cached references. OnEnter rebuilds every widget from the current borough.
 * The next and previous handlers move the path finder and then call OnEnter again, so the panel
 * follows the new borough.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BoroughDetailsPanel : MonoBehaviour 
{
    public Sprite[] mSpritesPanel;

	[SerializeField]private GameObject mBestScorePanel;
	[SerializeField]private ProgressBar mProgessBar;
	[SerializeField]private Button mBtnNext;
	[SerializeField]private Button mBtnPrev;
	[SerializeField]private Button mBtnPlay;
	[SerializeField]private Image mImagePanel;
	[SerializeField]private Text mTextBestScore;

	[SerializeField]private float[] mScaleOffsets;

	/// <summary>
	/// Cached in Initialize and null until then.
	/// </summary>
	private BoroughManager mBoroughManager;
	private PathFinder mPathFinder;
	private float mProgressBarWidth;

	public Button ButtonPrev
	{
		get { return mBtnPrev; }
	}

	public Button ButtonNext
	{
		get { return mBtnNext; }
	}

	public Button ButtonPlay
	{
		get { return mBtnPlay; }
	}

	public Text TextBest
	{
		get { return mTextBestScore; }
	}

	public void Initialize()
	{
		// initialize progress bar
		mProgessBar.Initialize();

		mBoroughManager = WorldManager.Instance.mBoroughManager;
		mPathFinder = WorldManager.Instance.mWorldMapPathFinder;

		mBtnNext.onClick.AddListener(OnClickNext);
		mBtnPrev.onClick.AddListener(OnClickPrev);
		mBtnPlay.onClick.AddListener(OnClickPlay);
	}

	public void OnEnter()
	{
		mProgessBar.OnEnter(false);
		
		// Locked boroughs get an empty progress bar, sprite 1, a disabled play button and a hidden
		// best score; unlocked ones get sprite 0 and the level 0 high score.
		if(!mBoroughManager.Borough.Unlocked)
		{
			mProgessBar.ZeroBar();
			mImagePanel.sprite = mSpritesPanel[1];
			mBtnPlay.interactable = false;
			mBestScorePanel.SetActive(false);
			mProgessBar.UnLocked(false);
		}
		else
		{
			UpdateBestScore();
			mImagePanel.sprite = mSpritesPanel[0];
			mBtnPlay.interactable = true;
			mBestScorePanel.SetActive(true);
			mProgessBar.UnLocked(true);
		}
		
		// update the button
		if(mBoroughManager.Borough.BuildingModelIndex == 0)
		{
			mBtnPrev.interactable = false;
			mBtnNext.interactable = true;
		}
		else if(mBoroughManager.Borough.BuildingModelIndex == 4)
		{
			mBtnPrev.interactable = true;
			mBtnNext.interactable = false;
		}
		else
		{
			mBtnPrev.interactable = true;
			mBtnNext.interactable = true;
		}
		
		gameObject.SetActive(true);
	}

	public void OnExit()
	{
		gameObject.SetActive(false);
	}

	void UpdateBestScore()
	{
		// Only the first level's high score is shown, which is the level that play starts.
		mTextBestScore.text = "" + mBoroughManager.Borough.Levels[0].HighScore;
	}

	void OnClickNext()
	{
		AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
		mPathFinder.Next();
		OnEnter();
	}

	void OnClickPrev()
	{
		AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
		mPathFinder.Prev();
		OnEnter();
	}

	void OnClickPlay()
	{
		AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);

		// Play always starts the borough's first level, and its building supplies the spawning
		// data before the "PlayPressed" signal is sent.
		int levelIndex = 0;
		
		LevelNode level = mBoroughManager.Borough.Levels[levelIndex];

		// send data to ominutre to track statistics
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add(BririRen.mSuiteName + ".Map", mBoroughManager.Borough.EnglishBoroughName);
		BririRen.CallOmniture("Map", data);

		// set the current level
		mBoroughManager.Borough.Level = level;
		mBoroughManager.Borough.LevelIndex = levelIndex;

		// populate spawner preks
		WorldManager.Instance.mLevelManager.SetSpawningData(level.Building.Patrons, level.Building.Enemies);

		// finally push
		Signal.Send("PlayPressed");
	}
}
