/*
 * Shows chains of tutorial screens while the game is paused, and keeps a per-tutorial "already
 * shown" flag in the save file. SetTutorial freezes time, turns off the gameplay launcher if it
 * was active, then hands off to CycleTutorials. CycleTutorials loads one screen, queues the rest
 * and listens for a touch or the back button. ResumeGame saves the flags, then either shows the
 * next queued screen through the nextTutorial delegate or, at the end of the chain, restores time
 * and the launcher and removes the UI. Start must run first, because it allocates and loads the
 * flag array.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	/// <summary>
	/// Delegate type matching CycleTutorials, so ResumeGame can advance the chain through a field.
	/// </summary>
	delegate void NextTutorialScreen( GenericTutorialUI.Tutorial i_type, params GenericTutorialUI.Tutorial[] i_next );

	private GenericTutorialUI mTutorial;

	private GenericTutorialUI.Tutorial[] 	mNextTutorialChain;
	/// <summary>
	/// Tutorial.Count is used as the sentinel for "no further screen".
	/// </summary>
	private GenericTutorialUI.Tutorial 		mNextTutorial;
	/// <summary>
	/// One flag per Tutorial value, indexed by casting the enum to int.
	/// </summary>
	private bool[] 							mShownTutorials;

	private TutorialManager.NextTutorialScreen nextTutorial ;
	/// <summary>
	/// Set only when SetTutorial turned the launcher off, so ResumeGame re-enables it only in that
	/// case.
	/// </summary>
	private bool mChangedLauncherState = false;
	private bool mTutorialUp = false;

	public bool Showing { get { return mTutorialUp; } }
	public bool mForceSpawnInk = true;

	public bool mCanSpawnInk = false;

	void Start() 
	{
		nextTutorial = CycleTutorials;

		mShownTutorials = new bool[(int)GenericTutorialUI.Tutorial.Count];

		SetShownTutorials( );

		mTutorial = WorldManager.Instance.mUIManager.mTutorial;
	}


	public void ResetTutorials()
	{
		for( int i = 0; i < mShownTutorials.Length; ++i )
		{
			mShownTutorials[i] = false;
		}
		
		mTutorialUp = false;
	}

	public bool HasShownTutorial( GenericTutorialUI.Tutorial i_type )
	{
		return mShownTutorials[(int)i_type];
	}

	public void SetTutorial( GenericTutorialUI.Tutorial i_type, params GenericTutorialUI.Tutorial[] i_next )
	{
		// Time scale 0 pauses time-driven gameplay; it goes back to 1 only after the last screen
		// of the chain.
		Time.timeScale = 0;

		mChangedLauncherState = false;
		if( WorldManager.Instance.mGameplayLauncher.Active )
		{
			WorldManager.Instance.mGameplayLauncher.SetActive( false );
			mChangedLauncherState = true;
		}

		CycleTutorials( i_type, i_next );
	}

	private void CycleTutorials( GenericTutorialUI.Tutorial i_type, params GenericTutorialUI.Tutorial[] i_next )
	{
		mTutorialUp = true;
		mShownTutorials[(int)i_type] = true;

		// Added per screen and removed at the start of ResumeGame, so each screen is dismissed by
		// one touch or back press.
		Signal.AddListener<Vector2>( "TouchBegin", ResumeGame );
		Signal.AddListener( "BackButtonPressed", BackPressed );

		// For i_next = {B, C, D}, mNextTutorial is B and the chain is {C, D}; the next dismissal
		// calls CycleTutorials(B, C, D).
		if( i_next.Length > 0 )
		{
			mNextTutorial = i_next[0];

			mNextTutorialChain = new GenericTutorialUI.Tutorial[i_next.Length-1];
			for( int i = 1; i < i_next.Length; ++i )
			{
				mNextTutorialChain[i-1] = i_next[i];
			}
		}
		else
		{
			mNextTutorial = GenericTutorialUI.Tutorial.Count;
			mNextTutorialChain = null;
		}

		mTutorial.LoadTutorial( i_type );
	}

	void BackPressed()
	{
		ResumeGame( Vector2.zero );
	}

	private void ResumeGame( Vector2 touchPosition )
	{
		Signal.RemoveListener( "BackButtonPressed", BackPressed );
		Signal.RemoveListener<Vector2>( "TouchBegin", ResumeGame );

		SaveTutorials();
		
		// Still on a chain, so the pause, listeners and launcher state carry over to the next
		// screen.
		if( mNextTutorial != GenericTutorialUI.Tutorial.Count )
		{
			nextTutorial( mNextTutorial, mNextTutorialChain );
		}
		else
		{
			mTutorialUp = false;
			Time.timeScale = 1;

			if( mChangedLauncherState )
			{
				WorldManager.Instance.mGameplayLauncher.SetActive( true );
			}

			mTutorial.RemoveTutorial();
		}
	}

	//I do this to ensure even if the text file gets updated when
	//new tutorial components are added, we still default to a tutorial
	//not being shown. 
	private void SetShownTutorials()
	{
		// The saved string is a comma list such as "1,0,1", which marks the first and third
		// tutorials shown; any flags past its end stay false.
		SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();
		SaveLoadManager.SaveLoadRecord rec = file.GetSaveLoadRecord("tutoral", true);
		string shownString = rec.GetSaveLoadField("shownTutorials", true).String;
		string [] tutorials = shownString.Split(',');

		int i;
		for (i = 0; i < tutorials.Length; i++)
		{
			mShownTutorials[i] = tutorials[i] == "1";
		}

		for (; i < mShownTutorials.Length; i++)
		{
			mShownTutorials[i] = false;
		}
	}

	private void SaveTutorials()
	{
		// Writes one "0" or "1" per tutorial, e.g. {true, false, true} becomes "1,0,1", and writes
		// the file to disk on every dismissal.
		string[] data = new string[mShownTutorials.Length];
		for( int i = 0; i < mShownTutorials.Length; ++i )
		{
			data[i] = "0";
			if( mShownTutorials[i] )
			{
				data[i] = "1";
			}
		}

		string shownString = string.Join(",", data );
		
		SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();
		SaveLoadManager.SaveLoadRecord rec = file.GetSaveLoadRecord("tutoral", true);

		rec.GetSaveLoadField( "shownTutorials", true ).String = shownString;
		SaveLoadManager.Instance.WriteSaveFileToDisk();
	}
}
