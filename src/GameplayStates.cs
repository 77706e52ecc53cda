/*
 * Runs one level as a state of the outer game-flow machine, with its own nested StateMachine for
 * the level's phases. GamePlay resets its per-run tallies in Enter, keeps them current through
 * Signal listeners, and exposes them and shared values (BuildingHeight, Failed, SetExit) to the
 * phase states. Those states all follow one pattern: Enter clears mExit, something later sets it,
 * and the next Process calls Exit, which tears down and calls SetState for the following phase.
 * The nested machine starts at BuildBuilding, which hands off to TransIntro. AscendLevel then runs
 * the climb, and DecendLevel brings the camera back down before EndScreen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamePlay : StateMachine.AState
{
    private WorldManager mWorldManager;
    private UserInterfaceManager mUIManager;
    private LevelManager mLevelManager;

    private GameObject mGameplayScene;
    private GameObject mLift;
    private Octopus mOctopus;
    private Launcher mLauncher;
    private LevelNode mLevelNode;
    private GameObject mGameplayUI;
    private PanelEndScreen mEndScreen;

    /// <summary>
    /// Nested machine that holds the level phases, such as BuildBuilding, AscendLevel and
    /// DecendLevel. The outer machine only ever sees GamePlay as its state.
    /// </summary>
    private StateMachine mGameplayStateMachine;

    private ParticleSystem[] mParticleSystems;
    private GameObject[] mFireworkLocations;

    private Vector3 mCameraStartLocation;
    private Vector3 mLiftStartLocation;
    private Vector3 mOctopusStartLocation;
    private Vector3 mFirePointStartLocation;
    private Vector3 mPlatformStartLocation;
    private Vector3 mBuildingHitLocation;
    private float mDeliveryModifier;
    private float mTipModifier;


    /// <summary>
    /// Building height from the last BuildLevel call, written by BuildBuilding through
    /// BuildingHeight.
    /// </summary>
    private float mHeight;

    //--- Temp varibles ----
    private int mSuccessCustomers;
    private int mTipsCollected;
    private int mTipScore;
    private int mDeliveryScore;
    private int mShotsFire;
    private int mTotalHits;
    private bool mFailed;
    //----------------------

    public GamePlay( StateMachine i_statemachine, WorldManager i_worldmanager)
    {
        // States are identified by the hash of their name string, which is only stable within one
        // run.
        mHash = "GamePlay".GetHashCode();
        mStateMachine = i_statemachine;
        mWorldManager = i_worldmanager;
        mUIManager = mWorldManager.mUIManager;
        mLevelManager = mWorldManager.mLevelManager;
        mGameplayUI = mUIManager.mGamepalyUI;
        mUIManager.mHUD.Initialize();
        mEndScreen = mUIManager.mGameplayEndScreen;

        mGameplayScene = mWorldManager.mGameplayScene;
        mOctopus = mWorldManager.mGameplayOctopus;
        mLift = mWorldManager.mGameplayScissorLift;
        mLauncher = mWorldManager.mGameplayLauncher;

        // The nested machine has to exist before CreateGameplayStates, because each phase
        // constructor reads GameplayStateMachine to register itself.
        mGameplayStateMachine = new StateMachine();
        CreateGameplayStates();

        mOctopusStartLocation = mWorldManager.mGameplayOctopus.transform.position;
        // The camera start is derived from the octopus start: 1.775 up and 5.73 back along z. For
        // an octopus at (0, 0, 0), the camera starts at (0, 1.775, -5.73).
        mCameraStartLocation = mOctopusStartLocation;
        mCameraStartLocation.y += 1.775f;
        mCameraStartLocation.z -= 5.73f;
        mLiftStartLocation = mWorldManager.mGameplayScissorLift.transform.position;
        mPlatformStartLocation = mWorldManager.mGameplaySlingShotPlatform.transform.position;
        mFirePointStartLocation = mWorldManager.mGameplayFireLocation.transform.position;
        mParticleSystems = WorldManager.Instance.mGameplayFireWorks;
        mFireworkLocations = WorldManager.Instance.mGameplayFireworksLocations;

        // The state registers itself with the outer machine passed in, so building a GamePlay is
        // enough to add it.
        mStateMachine.AddState(this);
    }

    public override void Enter()
    {
        // Clearing mNextState means a later Exit without a requested target tears the level down
        // but does not switch outer states.
        mExit = false;
        mNextState = string.Empty;
        // The tallies are reset on every entry, so a reset or replay starts from zero.
        mDeliveryScore = 0;
        mTipScore = 0;
        mShotsFire = 0;
        mTotalHits = 0;
        mTipsCollected = 0;
        mSuccessCustomers = 0;
        mFailed = false;

        AudioManager.Instance.StopAudio();

        // The modifiers are copied from UnlockManager on each entry, so unlocks bought between
        // levels apply to the next run.
        mDeliveryModifier = mWorldManager.UnlockManager.DeliveryModifier;
        Debug.Log("---- Delivery Mode: " + mDeliveryModifier);
        mTipModifier = mWorldManager.UnlockManager.TipModifier;

        //- Call to switch gameplay functionality ----------
        Camera.main.transform.SetParent(WorldManager.Instance.mGameFlowStateMachine.transform);
        // The camera is put back to a fixed pose each entry, undoing movers and parenting left
        // over from earlier phases or screens.
        Camera.main.GetComponent<MainCamera>().RemoveMoverComponents();
        Camera.main.transform.position = mCameraStartLocation;
        Camera.main.transform.rotation = Quaternion.identity;
        mOctopus.transform.position = mOctopusStartLocation;
        ResetLift();
        mLauncher.mOctopus.SetMode(Octopus.Mode.Slingshot);
        mLauncher.mOctopieAnimation.gameObject.SetActive(true);
        mLauncher.ClearSecondaryFire();
        mUIManager.mUnlockBox.SetActive(false);
        mUIManager.mGameplayEndScreen.gameObject.SetActive(false);
        mUIManager.mNavigationBar.Exit();
        mUIManager.mHUD.Exit();
        mGameplayScene.SetActive(true);
        mGameplayUI.SetActive(true);
        //--------------------------------------------------

        mLevelNode = mWorldManager.mBoroughManager.Borough.Level;

        mWorldManager.mGameplayTruck.GetComponent<TruckEquipManager>().EquipFromManager();

        // Every run begins with BuildBuilding, which creates the building before the intro
        // transition.
        mGameplayStateMachine.SetState("BuildBuilding");

        // Each listener added here has a matching RemoveListener in Exit. Without that match,
        // re-entering would register the handlers twice.
        Signal.AddListener("ResetPressed", ResetLevel);
        Signal.AddListener("QuitPressed", QuitLevel);
        Signal.AddListener("StorePressed", StorePressed);
        Signal.AddListener<int>("AddScore", AddToDeliveryScore);
        Signal.AddListener<int>("AddTipScore", AddToTipScore);
        Signal.AddListener<Vector3, int>("PlusScore", InstantiatePlusScore);
        Signal.AddListener("ShotFired", AddShot);
        Signal.AddListener("OpportunityCleared", AddHit);
        Signal.AddListener("SuccessCustomer", SuccessCustomer);
        Signal.AddListener("TipCollected", TipCollected);

        AmbientAudioManager.Instance.Stop();
    }

    public override void Process()
    {
        // While an exit is pending, the nested machine is no longer updated and the teardown runs
        // instead.
        if (!mExit)
        {
            mGameplayStateMachine.UpdateMachine();
        }
        else
        {
            Exit();
        }
    }

    public override void Exit()
    {
        // Restores normal speed, since AscendLevel's lose handling slows time to half.
        Time.timeScale = 1;

        PizzaSplashManager.Instance(25).RemovePizzas();
        mLevelManager.RemoveBuilding();
        mLauncher.Reset();
        mOctopus.gameObject.SetActive(true);
        mWorldManager.mAscentManager.SetActive(false);
        mWorldManager.mObstacleManager.DestoryObstacles();
        mWorldManager.mObstacleManager.SetActive(false);
        // Sends zero so the ink display is cleared between runs.
        Signal.Send<int>("UpdateInk", 0);
        mWorldManager.mMainDirectionalLight.Reset();
        mOctopus.mAnimatorOctopusCelebrate.gameObject.SetActive(false);
        // Puts back the parenting that AscendLevel's bonus handling and lift movement change, so
        // the next Enter starts from the scene layout.
        mOctopus.transform.SetParent(mGameplayScene.transform);
        mLift.transform.SetParent(mWorldManager.mGameplayTruck.transform);
        Camera.main.transform.SetParent(mWorldManager.mGameFlowStateMachine.transform);

        Signal.RemoveListener("ResetPressed", ResetLevel);
        Signal.RemoveListener("QuitPressed", QuitLevel);
        Signal.RemoveListener("StorePressed", StorePressed);
        Signal.RemoveListener<int>("AddScore", AddToDeliveryScore);
        Signal.RemoveListener<int>("AddTipScore", AddToTipScore);
        Signal.RemoveListener<Vector3, int>("PlusScore", InstantiatePlusScore);
        Signal.RemoveListener("ShotFired", AddShot);
        Signal.RemoveListener("OpportunityCleared", AddHit);
        Signal.RemoveListener("SuccessCustomer", SuccessCustomer);
        Signal.RemoveListener("TipCollected", TipCollected);

        PizzaSplashManager.Instance(25).RemovePizzas();

        Camera.main.GetComponent<MainCamera>().ChangeFieldOfView(60, 0);
        Camera.main.GetComponent<MainCamera>().ChangeLanes(0, 0);

        LookAt look = Camera.main.GetComponent<LookAt>();
        if (look != null)
        {
            look.Remove();
        }
      
        ObjectMover mover = Camera.main.GetComponent<ObjectMover>();
        if (mover != null)
        {
            mover.RemoveComponent();
        }
        mUIManager.mHUD.Exit();
        mUIManager.mNavigationBar.Exit();
        mEndScreen.Exit();

        mGameplayUI.SetActive(false);

        // Only a transition requested through MoveToState sets mNextState. An exit triggered by
        // CloseTransition leaves it empty, so no outer state change happens.
        if (mExit && mNextState != string.Empty)
        {
            mStateMachine.SetState(mNextState);
        }
    }

    /// <summary>
    /// Called by the outer machine's JumpToState. It first runs the current phase's Exit while that
    /// phase's mExit is still false, so the phase cleans up without moving to its own next phase.
    /// Then it flags GamePlay to exit on the next Process.
    /// </summary>
    public override void MoveToState(string i_state)
    {
        Time.timeScale = 1;
        mNextState = i_state;
        mGameplayStateMachine.CurrentState.Exit();
        mExit = true;
    }

    public void FireWorks()
    {
        // Random.Range with ints excludes the upper bound, so any element of either array can be
        // picked.
        ParticleSystem system = GameObject.Instantiate(mParticleSystems[UnityEngine.Random.Range(0, mParticleSystems.Length)]);
        system.transform.position = mFireworkLocations[UnityEngine.Random.Range(0, mFireworkLocations.Length)].transform.position;
        AudioManager.Instance.PlayEffect(1, "Explosion");
    }

    public StateMachine GameplayStateMachine
    {
        get { return mGameplayStateMachine; }
    }

    public LevelNode CurrentLevel
    {
        get { return mLevelNode; }
    }

    public float BuildingHeight
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public float DeliveryModifier
    {
        get { return mDeliveryModifier; }
        set { mDeliveryModifier = value; }
    }

    public float TipModifier
    {
        get { return mTipModifier; }
        set { mTipModifier = value; }
    }

    public int ShotsFired
    {
        get { return mShotsFire; }
    }

    public int TotalHits
    {
        get { return mTotalHits; }
    }

    public int DeliveryScore
    {
        get { return mDeliveryScore; }
    }

    public int TipScore
    {
        get { return mTipScore; }
    }

    public int PizzaDelivered
    {
        get { return mSuccessCustomers; }
    }

    public int TipsCollected
    {
        get { return mTipsCollected; }
    }

    /// <summary>
    /// Write-only flag that lets a phase state, such as CloseTransition, end the whole level from
    /// inside the nested machine.
    /// </summary>
    public bool SetExit { set { mExit = value; } }

    public Vector3 BuildingHitLocation
    {
        get { return mBuildingHitLocation; }
        set { mBuildingHitLocation = value; }
    }

    public bool Failed
    {
        get { return mFailed; }
        set { mFailed = value; }
    }

    public Vector3 CameraStart
    {
        get { return mCameraStartLocation; }
    }

    /// <summary>
    /// Reset the lift and other pieces to starting positions
    /// </summary>
    public void ResetLift()
    {
        // The three start positions were captured in the constructor, so this restores the scene
        // layout as it was when GamePlay was built.
        mLift.transform.position = mLiftStartLocation;
        mWorldManager.mGameplaySlingShotPlatform.transform.position = mPlatformStartLocation;
        mWorldManager.mGameplayFireLocation.transform.position = mFirePointStartLocation;
    }

    private void AddShot()
    {
        mShotsFire++;
    }

    private void AddHit()
    {
        mTotalHits++;
    }

    private void SuccessCustomer()
    {
        mSuccessCustomers++;
    }

    private void TipCollected()
    {
        mTipsCollected++;
    }

    private void InstantiatePlusScore(Vector3 i_pos, int i_score)
    {
        GameObject score = GameObject.Instantiate<GameObject>(mWorldManager.mPlusScore);
        Vector3 position = i_pos;
        // Shifts the popup 0.5 toward lower z, the side the camera sits on, so it draws in front
        // of the surface that was hit.
        position.z -= .5f;
        
        score.transform.position = position;
        score.GetComponent<PlusScore>().ShowScore(i_score);
    }

    private void AddToDeliveryScore(int i_value)
    {
        // Each delivery point also goes to the wallet through AddMoney, so money and the run's
        // score rise together.
        Signal.Send<int>("AddMoney", i_value);
        mDeliveryScore += i_value;
    }

    private void AddToTipScore(int i_value)
    {
        Signal.Send<int>("AddMoney", i_value);
        mTipScore += i_value;
    }

    /// <summary>
    /// Create all the states in the gameplay state machine
    /// </summary>
    private void CreateGameplayStates()
    {
        // Each constructor registers its state with the nested machine, so creating the instance
        // is all that is needed.
        new BuildBuilding(this);
        new TransIntro(this);
        new AscendLevel(this);
        new TransRunner(this);
        new DecendLevel(this);
        new EndScreen(this);
        new Plinko(this);
        new TransEndScreen(this);
    }

    private void StorePressed()
    {
        UpsightWrapper.EnterShopScreen();
        // Routed through the outer JumpToState, which calls GamePlay.MoveToState, so the level is
        // torn down before the Garage is entered.
        WorldManager.Instance.mGameFlowStateMachine.JumpToState("Garage");

    }

    private void ResetLevel()
    {
        // Asks the outer machine for GamePlay itself, so the run is torn down in Exit and Enter's
        // resets apply again.
        WorldManager.Instance.mGameFlowStateMachine.JumpToState("GamePlay");
    }

    private void QuitLevel()
    {
        WorldManager.Instance.mGameFlowStateMachine.JumpToState("Title");
    }
}


public class AscendLevel : StateMachine.AState
{
    private WorldManager mWorldManager;
    private UserInterfaceManager mUIManager;
    private AscentManager mAscentManager;
    private ObstacleManager mObstacleManager;
    private GamePlay mGameplay;
    private Launcher mLauncher;
    private Octopus mOctopus;
    private GameplayCamera mCameraController;

    private float mTime;
    /// <summary>
    /// Count of customers missed in this ascent. Reaching three triggers the lose handling.
    /// </summary>
    private int mMissedCustomers;

    private bool mBonusLevel;

    /// <summary>
    /// Length of the bonus phase in Time.time seconds, measured from BonusLevelEnter.
    /// </summary>
    private float mBonusTime = 20;

    public AscendLevel(GamePlay i_gameplay)
    {
        mHash = "Ascend".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;
        mWorldManager = WorldManager.Instance;
        mUIManager = mWorldManager.mUIManager;
        mAscentManager = mWorldManager.mAscentManager;
        mObstacleManager = mWorldManager.mObstacleManager;
        mLauncher = mWorldManager.mGameplayLauncher;
        mOctopus = mWorldManager.mGameplayOctopus;
        mCameraController = Camera.main.GetComponent<GameplayCamera>();

        mStateMachine.AddState(this);
    }

    public override void Enter()
    {
        mExit = false;
        mBonusLevel = false;
        // The default target is TransRunner. LoseStateActive and BonusLevelExit replace it with
        // EndScreen.
        mNextState = "TransRunner";
        mMissedCustomers = 0;
        // A new list each attempt, so the enemies disabled in an earlier try are not carried over.
        WorldManager.LevelSendData.mEnemiesDisabled = new List<string>();

        Signal.AddListener("AscendComplete", AscendComplete);
        Signal.AddListener("CurrentFloor", UpdateCurrentFloor);
        Signal.AddListener("BonusLevel", BonusLevelEnter);
        Signal.AddListener<Vector3>("CustomerMissed", CustomerMissed);
        Signal.AddListener("FailedLevel", FailedLevel);

        mUIManager.mHUD.EndLevel(false);
        mUIManager.mHUD.SetMissedCustomers(-1);
        mUIManager.mHUD.OnEnter();
        Camera.main.GetComponent<MainCamera>().RemoveMoverComponents();
        mCameraController.Active = true;

        // The slingshot platform is parented to the lift so it rides up with it. Exit moves it
        // back under the truck.
        mWorldManager.mGameplaySlingShotPlatform.transform.SetParent(mWorldManager.mGameplayScissorLift.transform);
        mObstacleManager.InstantiateObjects(mWorldManager.mBoroughManager.Borough.Level);
        mAscentManager.ResetAscent();
        mLauncher.SetActive(true);

        // The combo tutorial is only queued when neither the slingshot nor the enemy tutorial has
        // been shown yet.
        if (!mWorldManager.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Slingshot1) && !mWorldManager.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Enemy))        // Prevent Combo Tutorial
        {
            mWorldManager.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Slingshot1, GenericTutorialUI.Tutorial.Enemy);
        }

        // Per-borough attempt counter. The incremented value is also sent as levelNumber in the
        // analytics call below.
        WorldManager.LevelSendData.mLevelAttempts[WorldManager.Instance.mBoroughManager.BoroughIndex]++;

        Dictionary<string, string> varsDictionary = new Dictionary<string, string>();
        varsDictionary.Add(BririRen.mSuiteName + ".levelNumber", WorldManager.LevelSendData.mLevelAttempts[WorldManager.Instance.mBoroughManager.BoroughIndex].ToString());
        varsDictionary.Add(BririRen.mSuiteName + ".pageName", WorldManager.Instance.mBoroughManager.Borough.EnglishBoroughName);
        BririRen.CallOmniture("Level Start", varsDictionary);
    }

    public override void Process()
    {
        // The bonus timer is checked before the exit flag, so a timeout exits in the same frame.
        if (mBonusLevel)
            BonusLevelProcess();
        
        if (!mExit)
            return;
        
        Exit();
    }

    public override void Exit()
    {
        Signal.RemoveListener("AscendComplete", AscendComplete);
        Signal.RemoveListener("CurrentFloor", UpdateCurrentFloor);
        Signal.RemoveListener("BonusLevel", BonusLevelEnter);
        Signal.RemoveListener<Vector3>("CustomerMissed", CustomerMissed);
        Signal.RemoveListener("FailedLevel", FailedLevel);

        Time.timeScale = 1;

        ObjectMover mover = mWorldManager.mGameplayScissorLift.GetComponent<ObjectMover>();

        // Removes any mover still driving the lift, so the lift stops before it is reparented.
        if (mover != null)
        {
            GameObject.Destroy(mover);
        }

        mWorldManager.mGameplayScissorLift.transform.SetParent(mWorldManager.mGameplayGameObjects.transform);
        mWorldManager.mGameplaySlingShotPlatform.transform.SetParent(mWorldManager.mGameplayTruck.transform);
        mAscentManager.SetActive(false);
        mLauncher.SetActive(false);
        mCameraController.Active = false;
        
        if (mWorldManager.mGameplayZerbaParty != null)
            mWorldManager.mGameplayZerbaParty.SetActive(false);

        // Runs only when this state set mExit. GamePlay.MoveToState calls Exit with it false, so
        // the cleanup happens without starting TransRunner or EndScreen.
        if (mExit)
        {
            mStateMachine.SetState(mNextState);
        }
    }

    private void FailedLevel()
    {
        mWorldManager.mAscentManager.CloseWindowsFloorSection();
        mWorldManager.mObstacleManager.ClearScreen();
        mWorldManager.mObstacleManager.SetActive(false);
        WorldManager.LevelSendData.mLevelResult = false;
        // The exit goes wherever mNextState points: EndScreen if LoseStateActive already ran,
        // otherwise the TransRunner default.
        mExit = true;
    }

    /// <summary>
    /// Process for the lose state
    /// </summary>
    private void LoseStateActive()
    {
        // Marks the run as failed and picks EndScreen, but does not set mExit. The state keeps
        // running slowed to half speed until FailedLevel ends it.
        mGameplay.Failed = true;
        mNextState = "EndScreen";
        mOctopus.mAnimatorOctopusSlingShot.SetBool("Fail", true);
        Time.timeScale = .5f;
        mWorldManager.mGameplayLauncher.SetActive(false);
        mUIManager.mHUD.EndLevel(true);
    }

    private void CustomerMissed(Vector3 i_position)
    {
        // Only the first three misses are reported to the HUD, with indexes 0, 1 and 2. For
        // example, with two misses already counted, index 2 is sent, the count becomes 3, and the
        // lose handling starts.
        if (mMissedCustomers < 3)
        {
            Vector2 pos = Camera.main.WorldToViewportPoint(i_position);
            Signal.Send<int, Vector2>("MissedCustomer", mMissedCustomers, pos);
        }
        mMissedCustomers++;

        if (mMissedCustomers >= 3)
        {
            LoseStateActive();
        }
    }

    //----------------------------------- Better Implementation ------------------------------------------
    private void UpdateCurrentFloor()
    {
        Debug.Log("UPDATE CURRENT FLOOR>>>>>>");

        // RaycastAll is called without a distance, so the ray is unbounded and the length factor
        // in the direction does not limit it.
        Ray ray = new Ray(mOctopus.transform.position, mOctopus.transform.forward * (Mathf.Abs(mOctopus.transform.position.z) + 10f));

        RaycastHit[] hits = Physics.RaycastAll(ray);

        Floor floorToSet = null;
        int index = -1;

        if (mLauncher.FindFloorCollider(hits, ref floorToSet, ref index))
        {
            mWorldManager.mAscentManager.CurrentFloorIndex = floorToSet.Index;

            // The voice clip plays on every floor update above floor index 10, not only the first
            // one.
            if (floorToSet.Index > 10)
            {
                OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.imReallyHighVO, 1);
            }
            
        }
    }
    //------------------------------------------------- End -------------------------------------------



    private void AscendComplete()
    {
        WorldManager.LevelSendData.mLevelResult = true;

        // If the player has lost then nothing needs to be done here
        if (!mGameplay.Failed)
        {
            mExit = true;
        }
    }

    private void BonusLevelEnter()
    {
        // The octopus and fire point are detached from the lift, so they stay put during the bonus
        // phase.
        mOctopus.transform.SetParent(mWorldManager.mGameplayGameObjects.transform);
        mWorldManager.mGameplayFireLocation.transform.SetParent(mWorldManager.mGameplayGameObjects.transform);
        mWorldManager.mGameplayLauncher.SetActive(true);
        mTime = Time.time;
        mBonusLevel = true;
    }

    private void BonusLevelProcess()
    {
        // For example, entering at Time.time 100 ends the bonus once Time.time passes 120.
        if (Time.time - mTime > mBonusTime)
        {
            BonusLevelExit();
            mBonusLevel = false;
        }
    }

    private void BonusLevelExit()
    {
        mExit = true;
        mNextState = "EndScreen";
    }
}

public class BuildBuilding : StateMachine.AState
{
    private LevelManager mLevelManager;
    private LevelNode mCurrentLevelNode;

    private GamePlay mGameplay;

    public BuildBuilding(GamePlay i_gameplay)
    {
        mHash = "BuildBuilding".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;
        mLevelManager = WorldManager.Instance.mLevelManager;
        mStateMachine.AddState(this);
    }

    public override void Enter()
    {
        mExit = false;

        // Copies the level's patron settings into the ascent manager before the building exists,
        // so AscendLevel spawns customers using this level's values.
        mCurrentLevelNode = WorldManager.Instance.mBoroughManager.Borough.Level;
        WorldManager.Instance.mAscentManager.PatronSpawnTimes = mCurrentLevelNode.mPatronSpawnTimes;
        WorldManager.Instance.mAscentManager.PatronDurationModifier = mCurrentLevelNode.mDurationModifier;
        WorldManager.Instance.mAscentManager.mMaxActiveOpportunities = mCurrentLevelNode.mMaxPatrons;
        
        // Builds at the origin and stores the returned height, which GamePlay shares with later
        // phases.
        mGameplay.BuildingHeight = mLevelManager.BuildLevel(Vector3.zero, mCurrentLevelNode.Building.FloorsNumber, mCurrentLevelNode.Building.WindowsNumber, WorldManager.Instance.mBoroughManager.Borough.BuildingModelIndex);

        Vector3 pos = Camera.main.transform.position;
        // Raises the camera by the building height from its current position, which GamePlay.Enter
        // set to the start pose.
        pos.y += mGameplay.BuildingHeight;
        Camera.main.transform.position = pos;

        // Building happens all in Enter, so the next Process moves straight on to TransIntro.
        mExit = true;
    }

    public override void Process()
    {
        if (!mExit)
        {

        }
        else
        {
            Exit();
        }
    }

    public override void Exit()
    {
        if (mExit)
        {
            mStateMachine.SetState("TransIntro");
        }
    }
}


public class CloseTransition : StateMachine.AState
{
    private GamePlay mGameplay;

    public CloseTransition(GamePlay i_gameplay)
    {
        mHash = "CloseTransition".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;

        mStateMachine.AddState(this);
    }

    public override void Enter()
    {
        mExit = false;
    }

    public override void Process()
    {
        // Finishes on its first Process, and through SetExit makes GamePlay run its teardown on
        // the following update.
        mExit = true;
        Exit();
    }

    public override void Exit()
    {
        if (mExit)
        {
            mGameplay.SetExit = true;
        }
    }
}


public class DecendLevel : StateMachine.AState
{
    private Launcher mLauncher;
    private float mEndY;
    
    public DecendLevel(GamePlay i_gameplay)
    {
        mHash = "Decend".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mLauncher = WorldManager.Instance.mGameplayLauncher;

        mStateMachine.AddState(this);
    }

    static float DOWNOFFSET = .05f;
    public override void Enter()
    {      
        mExit = false;
        mLauncher.Reset();

        // Targets the second active floor (index 1) rather than the bottom one, so at least two
        // floors must exist.
        mEndY = WorldManager.Instance.mLevelManager.ActiveFloors[1].transform.position.y; // remove bottom floor

        Vector3 pos = Camera.main.transform.position;
        pos.y = mEndY;
        ObjectMover.MoveObject(Camera.main.gameObject, ObjectMover.MoveType.Move, pos, 4, string.Empty,0.05f);
        // The threshold is raised by DOWNOFFSET after the move starts. For a target of 2.0 the
        // camera counts as arrived at 2.05 or below.
        mEndY += DOWNOFFSET;

        WorldManager.Instance.mLevelManager.ShowMoney();
    }

    public override void Process()
    {
        // The exit flag is recomputed from the camera height on every Process.
        mExit = ReachedBottom();

        if (!mExit)
        {
        }
        else
        {
            Exit();
        }
    }

    public override void Exit()
    {
        WorldManager.Instance.mLevelManager.DontShowMoney();
        ObjectMover mover = Camera.main.GetComponent<ObjectMover>();
        if (mover != null)
        {
            mover.RemoveComponent();
        }

        if (mExit)
        {
            mStateMachine.SetState("EndScreen");
        }
    }

    private bool ReachedBottom()
    {
        if (Camera.main.transform.position.y <= mEndY)
        {
            return true;
        }

        return false;
    }

    private void DecendComplete()
    {
        mExit = true;
    }
}
