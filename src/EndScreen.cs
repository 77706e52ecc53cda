/*
 * Runs the results screen that ends a level. The constructor builds it once and registers it with
 * the gameplay state machine. Enter does several things: it works out the payout, fills the end
 * panel, grants experience, and reports the level and each disabled enemy through
 * BririRen.CallOmniture. It then waits for UI signals, which are wired in Enter and removed in
 * Exit. A "NewHighScore" signal starts a capped run of fireworks that Process spaces out. Exit
 * commits the payout to the currency manager and marks the borough's level completed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndScreen : StateMachine.AState
{
    private GamePlay mGameplay;
    private UserInterfaceManager mUIManager;
    private NavigationBar mNavigationBar;

    private PanelEndScreen mEndScreen;

    private float mTime;
    private float mWait;
    private float mDuration;

    private int mTotalScore;
    //Number of Fire works.
    private int mFireWorkCount;
    private bool mFireworks;

    public EndScreen(GamePlay i_gameplay)
    {
        // The state is identified by the hash of the same name that other states pass to SetState,
        // such as TransRunner's "EndScreen".
        mHash = "EndScreen".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;
        mUIManager = WorldManager.Instance.mUIManager;
        mNavigationBar = mUIManager.mNavigationBar;
        mEndScreen = mUIManager.mGameplayEndScreen;
        mEndScreen.Initialize();

        // The duration of the first mGameplayFireWorks entry bounds the random gap between bursts,
        // which is picked from 0 up to half of it.
        mDuration = WorldManager.Instance.mGameplayFireWorks[0].duration;
        mStateMachine.AddState(this);
    }

    #region EAStates

    public override void Enter()
    {
        mExit = false;
        //Do play fireworks?
        mFireworks = false;
        mFireWorkCount = 0;

        // These handlers are removed in Exit with matching signatures, so buttons only act while
        // this state is current.
        Signal.AddListener<string>("ExitTo", ExitPressed);
        Signal.AddListener("PlayPressed", PlayPressed);
        Signal.AddListener("BackPressed", BackPressed);
        Signal.AddListener("NewHighScore", NewHighScore);
        mUIManager.mHUD.Exit();
        mNavigationBar.OnEnter(false);

        //Play scores.
        int totalScore   = mGameplay.DeliveryScore + mGameplay.TipScore;
        Debug.Log("---- Money Delivery Mod: " + mGameplay.DeliveryModifier);
        // Only the tip is scaled. With DeliveryScore 100, TipScore 20 and TipModifier 1.5,
        // finalScore is (int)(100 + 30) = 130, while totalScore is 120.
        int finalScore   = (int)(mGameplay.DeliveryScore + mGameplay.TipScore * mGameplay.TipModifier);
        // The new balance is computed here once. Exit writes this snapshot with SetAmount instead
        // of adding to the balance at that time.
        mTotalScore      = WorldManager.Instance.mCurrencyManager.Currency + finalScore;

        // Allow pickups to spawn
        WorldManager.Instance.mTutorialManager.mCanSpawnInk = true;
        
        mEndScreen.OnEnter(finalScore, totalScore, mGameplay.Failed, true);

        // Experience is granted from the unmodified totalScore, not the tip-scaled finalScore.
        WorldManager.Instance.mExperienceManager.AddExperience(totalScore);

        UpsightWrapper.LevelEndScreen();

        //Send Omniture Data for level complete.
        Dictionary<string, string> data;

        data = new Dictionary<string, string>();
        data.Add(BririRen.mSuiteName + ".pageName", "Level Summary");
        data.Add(BririRen.mSuiteName + ".AreaName", WorldManager.Instance.mBoroughManager.Borough.EnglishBoroughName);
        // The "LevelNumber" field carries the mLevelAttempts entry for the current borough index.
        data.Add(BririRen.mSuiteName + ".LevelNumber", WorldManager.LevelSendData.mLevelAttempts[WorldManager.Instance.mBoroughManager.BoroughIndex].ToString());
        data.Add(BririRen.mSuiteName + ".LevelResult", (WorldManager.LevelSendData.mLevelResult ? "Win" : "Loss"));
        data.Add(BririRen.mSuiteName + ".highScore", WorldManager.Instance.mBoroughManager.Borough.Level.HighScore.ToString());
        BririRen.CallOmniture("Level Summary", data);

        // A separate "Enemy Disabled" event is sent for every name in mEnemiesDisabled. A fresh
        // dictionary is built each time.
        for (int i = 0; i < WorldManager.LevelSendData.mEnemiesDisabled.Count; i++)
        {
            data = new Dictionary<string, string>();
            data.Add(BririRen.mSuiteName + ".EnemyName", WorldManager.LevelSendData.mEnemiesDisabled[i]);
            data.Add(BririRen.mSuiteName + ".LevelNumber", WorldManager.LevelSendData.mLevelAttempts[WorldManager.Instance.mBoroughManager.BoroughIndex].ToString());
            data.Add(BririRen.mSuiteName + ".AreaName", WorldManager.Instance.mBoroughManager.Borough.EnglishBoroughName);
            BririRen.CallOmniture("Enemy Disabled", data);
	    }

        // The list is replaced with an empty one after reporting, so the next level's report
        // starts empty.
        WorldManager.LevelSendData.mEnemiesDisabled = new List<string>();
    }

    public override void Process()
    {
        // Bursts happen only after NewHighScore and stop after 10. Each one resets mTime and draws
        // a new mWait, so the gaps are random.
        if (mFireworks && mFireWorkCount < 10 && (Time.time - mTime) > mWait)
        {
            Fireworks();
            mFireWorkCount++;
        }
    }

    /// <summary>
    /// Exit also does the currency commit and the level completion, so any path out of this state
    /// applies the payout.
    /// </summary>
    public override void Exit()
    {
        //Set the money to the final saved amount.
        WorldManager.Instance.mCurrencyManager.SetAmount(mTotalScore);

        Signal.RemoveListener<string>("ExitTo", ExitPressed);
        Signal.RemoveListener("PlayPressed", PlayPressed);
        Signal.RemoveListener("BackPressed", BackPressed);
        Signal.RemoveListener("NewHighScore", NewHighScore);
        mEndScreen.OnExit();
        mNavigationBar.OnExit();
        mUIManager.mUnlockBox.SetActive(false);

        WorldManager.Instance.mBoroughManager.Borough.Level.Completed();
    }

    #endregion
    private void NewHighScore()
    {
        mFireworks = true;
        mTime = Time.time;
    }

    private void Fireworks()
    {
        mTime = Time.time;
        mWait = UnityEngine.Random.Range(0.0f, mDuration*0.5f);
        mGameplay.FireWorks();
    }

    //Handle ExitPressed/BackPressed
    private void ExitPressed(string i_exit)
    {
        object[] unlocks = null;
        // The jump away only happens when NewUnlock reports nothing new. Otherwise the unlock box
        // is filled with the returned objects and the screen stays in this state.
        if (WorldManager.Instance.mStoreManager.NewUnlock(ref unlocks, WorldManager.Instance.mExperienceManager.Level))
        {
            mUIManager.mUnlockBox.ConvertObjectsToNewUnlocks(unlocks);
        }
        else
        {
            WorldManager.Instance.mGameFlowStateMachine.JumpToState(i_exit);
        }
    }

    private void BackPressed()
    {
        object[] unlocks = null;
        if (WorldManager.Instance.mStoreManager.NewUnlock(ref unlocks, WorldManager.Instance.mExperienceManager.Level))
        {
            mUIManager.mUnlockBox.ConvertObjectsToNewUnlocks(unlocks);
        }
        else
        {
            // This matches ExitPressed, except that the target is always "World".
            WorldManager.Instance.mGameFlowStateMachine.JumpToState("World");
        }
    }
    private void PlayPressed()
    {
        BoroughManager boroughManager = WorldManager.Instance.mBoroughManager;
        BoroughNode last = boroughManager.LastUnlockedBorough();
        if (last != null)
        {
            // If there is a last unlocked borough, the truck is sent to that borough's NavNode
            // before the jump to "World". Without one, the jump happens with no move.
            Signal.Send<NavNode>("MoveTruckTo", (boroughManager.BoroughByIndex(last.BuildingModelIndex)).GetComponent<NavNode>());
        }
        WorldManager.Instance.mGameFlowStateMachine.JumpToState("World");
    }
}
