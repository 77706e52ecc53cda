using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AscentManager : MonoBehaviour
{
    #region Variables
    public float mAscentSpeed = 0.000005f;
    public float mCameraAscentSpeed = 3f;
    public int mAscentFloors = 4;//total is 5 because of overlap
	public int mJumpFloors = 5;//total is 6 because of overlap
    public int mOpportunitiesPerSection = 10;//If Changing Remember to change other places, like: Tutorial ForceSpawn Check.
    public int mMaxActiveOpportunities = 5;//How many HELP requests should be active at any time
    private ObstacleManager mObstacleManager;

    private static int FLOORJUMP = 5;

	private Octopus mOctopus;
    private GameObject mLift;
    private GameObject mCamera;
    private GameObject mFirepoint;
	private int mHardMaxOpportunities;
    private Floor[] mCurrentFloors;
    private Animation mLiftAnimation;
	private ObjectMover mTruckMover;

	private float mTopOfBuilding;
	private int mCurrentOpportunities = 0;//How many HELP requests are currently active
    private int mSectionOpportunitiesCount = 0;//How many HELP requests have been created
    private int mCurrentSection = -1;
    private int mCurrentFloor = 0;
    private int mTopFloorAim = 0;
    private bool mActive;
    private bool mMoving = false;
    private float mTryAndPlaceTime = 0f;
    private bool mForceBaddy = false;

    private Vector2 mPatronSpawnTimes = new Vector2(0.25f, 1.0f); //The Time Delay on adding the next opportunity. Vector2 as Min and Max float.
    public Vector2 PatronSpawnTimes { get { return mPatronSpawnTimes; } set { mPatronSpawnTimes = value; }}

    private float mPatronDurationModifier = 1.0f;// The Modifier on how long the opportunity lasts
	public float PatronDurationModifier { get { return mPatronDurationModifier; } set{ mPatronDurationModifier = value;} }


	//This is for pausing the scene on an ascent.
    private bool mTransition;

    private bool ascendIsComplete = false;

    private Window mCurrentBalconyWindow = null;
    #endregion

    public Floor[] CurrentFloors { get { return mCurrentFloors; } }

    public int CurrentFloorIndex {
        get {
            return mCurrentFloor;
        }
        set { mCurrentFloor = value; }
    }

    public int AimFloor { get { return mTopFloorAim; } }

    public bool ForceBaddy {
        get { return mForceBaddy; }
        set { mForceBaddy = value; }
    }

    public bool Transition { get { return mTransition; }}

	#region Gameplay Functions (Public)
    /// <summary>
    /// Resets the ascent, pausing all activity until the next day is ready.
    /// </summary>
    public void ResetAscent()
    {
        mActive = true;
        mTransition = false;
        ascendIsComplete = false;
        Signal.Send("CurrentFloor");
        Signal.Send<int>("PossibleCustomers", mOpportunitiesPerSection);

        if (mLiftAnimation == null)
        {
            mLiftAnimation = WorldManager.Instance.mGameplayScissorLift.GetComponent<Animation>();
        }
		mLiftAnimation.Rewind ();
        if (WorldManager.Instance.mGameplayLauncher.Type != Launcher.LauncherAugment.RPP)
        {
            WorldManager.Instance.mGameplayLauncher.SetActive(true);
        }

        // The section starts at -1, so the first reset brings it to 0.
        mCurrentSection++;
        SetupFloors();


        mMoving = false;
    }

	public void Start()
    {
		Signal.AddListener ("OpportunityCleared", OpportunityCleared);
        mObstacleManager = WorldManager.Instance.mObstacleManager;
        mOctopus = WorldManager.Instance.mGameplayOctopus;
        mLift = WorldManager.Instance.mGameplayScissorLift;
        mFirepoint = WorldManager.Instance.mGameplayFireLocation.gameObject;
        mCamera = Camera.main.gameObject;
	}

    /// <summary>
    /// Turns on and off all events.
    /// </summary>
    /// <param name="i_value">If set to <c>true</c> [active].</param>
    public void SetActive(bool i_value) {
        mActive = i_value;
        // Adding the listener on every call, before the inactive branch removes it, means
        // activating more than once can register the handler repeatedly.
        Signal.AddListener("OpportunityCleared", OpportunityCleared);

        // Deactivating clears the counters and the section so the next ResetAscent starts again
        // from section 0.
        if (!mActive) {
            mCurrentOpportunities = 0;
            mSectionOpportunitiesCount = 0;
            mCurrentSection = -1;

            Signal.RemoveListener("OctopusMoved", OctopusMoved);
            Signal.RemoveListener("OpportunityCleared", OpportunityCleared);
            Signal.RemoveListener("AnimationDone", AnimationDone);

			if(mTruckMover != null) Destroy(mTruckMover);

            // Puts the camera, hero and fire point back under their gameplay parents in case
            // deactivation happens mid-ascent while they ride the lift.
            DetatchLiftObjects();
        }
	}

    /// <summary>
	/// Inherited Update method, on true signal, ascends n floor(s) to the specified amount.
    /// </summary>
	public void Update()
    {
        // While the lift sequence runs, no spawning or ascent checks happen. ResetAscent clears
        // this flag.
        if (mMoving) {
            return;
        }

        if(mActive)
        {
			//To pause the game, and launch the Ascent aciton
			if (mSectionOpportunitiesCount == mOpportunitiesPerSection && mCurrentOpportunities <= 0)
            {
                PreAscent();
                return;
			}

            // The tutorial ink spawn is tried once the fifth request of the section has been
            // spawned. The flag stays set until ForceInkSpawn reports success, so it is retried
            // each frame.
            if (WorldManager.Instance.mTutorialManager.mCanSpawnInk &&
                WorldManager.Instance.mTutorialManager.mForceSpawnInk &&
                mSectionOpportunitiesCount == 5) {
                
                WorldManager.Instance.mTutorialManager.mForceSpawnInk = !WorldManager.Instance.mObstacleManager.ForceInkSpawn();

			}

			PlacePerson ();
		}
	}
    #endregion

    #region Gameplay Functions (Private)
    public void CloseWindowsFloorSection() {
        for (int i = 0; i < mCurrentFloors.Length; i++) {
            Window[] windows = mCurrentFloors[i].ActiveWindows;
            foreach (Window window in windows) {
                if (window != null && window.CurrentWindowState == Window.WindowState.Closed) {
                    window.RemovePatron();
                }
            }
        }
    }

    /// <summary>
    /// Places a random person on a randome floor in a random window, if legal.
    /// </summary>
	private void PlacePerson () {
		// Rolls a new random delay between the x and y of PatronSpawnTimes even when the caps
		// below block spawning.
		if (mTryAndPlaceTime < Time.time) {
            mTryAndPlaceTime = Time.time + Random.Range(mPatronSpawnTimes.x, mPatronSpawnTimes.y);
            if (mCurrentOpportunities < mMaxActiveOpportunities && mSectionOpportunitiesCount < mOpportunitiesPerSection) {
                //Get a Random Floor Index and Random Window
                int floorIndex = Random.Range(0, mCurrentFloors.Length);
                Window[] activeWindows = mCurrentFloors[floorIndex].ActiveWindows;
                int windowIndex = Random.Range(0, activeWindows.Length);
                Window R_Window = activeWindows[windowIndex];

                //Create a list of where patrons can be.
                List<int> colIndex = new List<int>();
                List<int> rowIndex = new List<int>();

                //We're going through the neighbours to get the 3x3 grid rows.
                if ((windowIndex - 1) >= 0) {
                    colIndex.Add(windowIndex - 1);
                } colIndex.Add(windowIndex); if ((windowIndex + 1) < activeWindows.Length) {
                    colIndex.Add(windowIndex + 1);
                }

                //To find if they can have rows
                if ((floorIndex - 1) >= 0) {
                    rowIndex.Add(floorIndex - 1);
                } rowIndex.Add(floorIndex); if ((floorIndex + 1) < mCurrentFloors.Length) {
                    rowIndex.Add(floorIndex + 1);
                }

                // Holds the patrons already shown in the neighbouring windows, which PlacePatron
                // receives so it can avoid repeating them next to each other.
                List<Window.PatronData> invalidPatrons = new List<Window.PatronData>();
                // Row and column indices are consecutive, so the loop runs from the first index
                // for Count entries. Example: floorIndex 0 gives rows 0 and 1. The column range
                // assumes every floor in the block has at least that many active windows.
                for (int i = rowIndex[0]; i < rowIndex.Count + rowIndex[0]; i++) {
                    Floor floor = mCurrentFloors[i];
                    for (int j = colIndex[0]; j < colIndex.Count + colIndex[0]; j++) {
                        if (floor.ActiveWindows[j] != null && floor.ActiveWindows[j].CurrentPerson != null) {
                            invalidPatrons.Add(floor.ActiveWindows[j].CurrentPatronData);
                        }
                    }
                }

                if (R_Window != null) {
                    if (R_Window.PlacePatron(invalidPatrons.ToArray())) {
                        mCurrentOpportunities++;
                        mSectionOpportunitiesCount++;
                    } else {
                        // On a failed placement the timer is cleared so another window is tried on
                        // the next frame instead of after a delay.
                        mTryAndPlaceTime = 0f;
                    }
                }
            }
		}
	}


    /// <summary>
    /// Launches function to the new floors, once old ones are start disappearing .
    /// </summary>
    public void OctopusMoved() {
		// This calls the SetupFloor function
        Signal.RemoveListener("OctopusMoved", OctopusMoved);
		PostAscent();
	}

    /// <summary>
    /// Pre ascension, gives space for better decision making and waits for Octopus's animation to end.
    /// </summary>
	private void PreAscent(){
        // The order here matters. The screen is cleared and the transition flagged before windows
        // close, and mMoving is set last to halt Update until the octopus reports AnimationDone.
        mObstacleManager.ClearScreen();
        mTransition = true;
        
        Signal.AddListener("AnimationDone", AnimationDone);
        WorldManager.Instance.mGameplayLauncher.SetActive(false);
        Transform liftTransform = WorldManager.Instance.mGameplayScissorLift.transform;
        // Result unused here; called for its side effect of setting the aim floor and sending
        // AscendComplete when the top is reached.
        Vector3 newLiftPosition = RepositionCalculations(liftTransform.gameObject, liftTransform.position.y - WorldManager.Instance.mGameplayOctopus.transform.position.y - 1.5f);
        
        if (!ascendIsComplete)
        {
            MusicManager.Instance.PlayStinger(MusicTrackID.CurrentLevelID, true);
        }

        // Active requests are zeroed outright because CloseWindowsFloorSection removes patrons
        // without relying on OpportunityCleared counts.
        mCurrentOpportunities = 0;
        CloseWindowsFloorSection();

        if (mOctopus.mAnimatorOctopusSlingShot.GetBool("Goiter"))
        {
            // The look animation is picked from 1 or 2 when the "Goiter" bool is set, otherwise
            // from 3 or 4, since the integer Random.Range excludes its upper bound.
            mOctopus.mAnimatorOctopusSlingShot.SetInteger("LookAnimation", Random.Range(1, 3));
        }
        else {
            mOctopus.mAnimatorOctopusSlingShot.SetInteger("LookAnimation", Random.Range(3, 5));
        }
        mMoving = true;
    }

	/// <summary>
	/// Starts the functions to Remove all bad opportunities, and to start the ascension of the lift..
	/// </summary>
	private void Ascent() {

        Transform liftTransform = WorldManager.Instance.mGameplayScissorLift.transform;
        mLiftAnimation.Play();

        Signal.AddListener("OctopusMoved", OctopusMoved);
        // The target y is the chosen floor's y plus the lift's current height above the octopus,
        // minus 1.5.
        Vector3 newLiftPosition = RepositionCalculations(liftTransform.gameObject, liftTransform.position.y - WorldManager.Instance.mGameplayOctopus.transform.position.y - 1.5f);

        Hashtable parameters = new Hashtable();
        parameters.Add("position", newLiftPosition);
		parameters.Add("oncompletetarget", gameObject);
		parameters.Add("oncomplete", "OnAscentComplete");
		parameters.Add("time", 2.5f);
        parameters.Add ("easetype", "easeInOutBack");
        iTween.MoveTo(liftTransform.gameObject, parameters);
        if (!ascendIsComplete) {
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.gameplayAscendingVO,0);
            AudioManager.Instance.PlayEffect((int)AudioManager.AudioType.SFX_1, "AscendingBuilding");
        }

        // The hero, camera and fire point are parented to the lift so they ride the tween with it.
        AttachLiftObjects();
	}

    /// <summary>
    /// Called by name by iTween when the tween completes. It sends OctopusMoved, which leads to
    /// PostAscent.
    /// </summary>
    public void OnAscentComplete() {
        Signal.Send("OctopusMoved");
    }

    /// <summary>
    /// Post ascension.
    /// </summary>
    private void PostAscent(){
        // ResetAscent runs before the objects are detached. It increments the section and builds
        // the next floor set.
        ResetAscent();
        DetatchLiftObjects();
	}

    private void AnimationDone() {
        Signal.RemoveListener("AnimationDone", AnimationDone);
        mOctopus.mAnimatorOctopusSlingShot.SetInteger("LookAnimation", 0);
        Ascent();
    }

    /// <summary>
    /// Attaches the needed objects to the lift for ascension.
    /// </summary>
    private void AttachLiftObjects()
    {
        mCamera.transform.SetParent(mOctopus.transform);
        mOctopus.transform.SetParent(mLift.transform);
        mFirepoint.transform.SetParent(mOctopus.transform);
    }

    /// <summary>
    /// Detatches the needed objects to the lift for gameplay.
    /// </summary>
    private void DetatchLiftObjects()
    {
        mCamera.transform.SetParent(WorldManager.Instance.mGameFlowStateMachine.transform);
        mOctopus.transform.SetParent(WorldManager.Instance.mGameplayScene.transform);
        mFirepoint.transform.SetParent(WorldManager.Instance.mGameplayScene.transform);
    }

    /// <summary>
    /// Repositions the object of the Lift before the ascention starts.
    /// </summary>
    /// <param name="objectToCalculate">Lift object.</param>
    /// <param name="offset">Offset from the Y pivot of Octopus.</param>
	private Vector3 RepositionCalculations(GameObject objectToCalculate, float offset = 0)
    {
		Vector3 pos = objectToCalculate.transform.position;

        int top_positon = WorldManager.Instance.mLevelManager.TopFloor;
        int highest = mCurrentFloor + FLOORJUMP;
        // Clamps to the top floor. Example: current floor 8 with TopFloor 10 aims at 10 instead of
        // 13, and the climb is marked complete.
        if (highest > top_positon) {
            highest = top_positon;
            Debug.Log("Highest Floor to reach: " + highest);
            pos.y = WorldManager.Instance.mLevelManager.Floors[highest].transform.position.y + offset;
            mTopFloorAim = highest;

            ascendIsComplete = true;
			Signal.Send("AscendComplete");
		} else {
            pos.y = WorldManager.Instance.mLevelManager.Floors[highest].transform.position.y + offset;
		}

		return pos;
	}
    /// <summary>
    /// Gets the the next floor that's divisible by 5
    /// </summary>
    /// <returns>The Next mult of 5.</returns>
    /// <param name="i_index">I index.</param>
    private int NextMultOfFive(int i_index) {
        for (int mod = i_index % 5; mod != 0; mod = i_index % 5) {
            i_index++;
        }
        Debug.Log("Highest Floor = " + i_index);
        return i_index;
    }

    #endregion

    /// <summary>
    /// Sets up the floors
    /// </summary>
    public void SetupFloors ()
	{
	    mSectionOpportunitiesCount = 0;

        int currentFloor = 0;
        int setupPassedFloors = 0;

        // Near the bottom only three floors are used. Higher up, the set starts one floor below
        // the current floor, so sections overlap by one floor.
        if (mCurrentFloor <= 2)
        {
            currentFloor = mCurrentFloor;
            setupPassedFloors = 3;
        }
        else {
            currentFloor = mCurrentFloor -1;
            setupPassedFloors = mAscentFloors;
        }

        mCurrentFloors = WorldManager.Instance.mLevelManager.GetFloors (currentFloor, setupPassedFloors);
        mCurrentBalconyWindow = null;

		for (int i = 0; i < mCurrentFloors.Length; i ++)
		{
            // Stops at the first floor for which SetupEnemies returns true, so no balcony is
            // searched on that floor or any above it.
            if (mCurrentFloors[i].SetupEnemies()) {
                break;
            }

            // Keeps only the first balcony found among the floors.
            if (mCurrentBalconyWindow == null) {
                mCurrentBalconyWindow = mCurrentFloors[i].FindBalcony();
            }
		}
	}


    private void OpportunityCleared()
    {
        // Can go below zero if clears arrive after PreAscent has zeroed the count. Update tests
        // for <= 0 for this reason.
        mCurrentOpportunities--;
    }
}
