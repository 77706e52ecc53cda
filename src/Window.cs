/*
 * Runs one building window that opens on either a patron or an enemy. SetPatronsData and
 * SetEnemiesData turn spawn tables into weight arrays. PlacePatron and PlaceEnemy draw an entry
 * through WeighedIndex.RandomWeighedIndex and pass its prefab to PlacePerson, which instantiates
 * it in mPatronSlot, chooses the patron or enemy Spine animation and sends the opening in an
 * AddTarget signal. CloseWindow, RemovePatron and HidePerson take the window down again, and
 * CheckForReOpen reopens it after mReOpenTime once its floor is current. SetupWindow should run
 * before enemies are placed, because it supplies the enemy-to-patron type and the disable timer.
 */
using UnityEngine;

public class Window : MonoBehaviour
{
    #region Enums

    public enum WindowState
    {
        Open,
        Closed
    }

    public enum PatronType
    {
        Diva,
        Rocker,
        Sasquatch,
        Bear,
        Sumo,
        BusinessMan,
        Cowboy,
        CrazySteve,
        LittleKate,
        Narby,
        Rex,
        Wrestler,
        TBo,
        BasketballPlayer,
        Dino,
        OldMan,
        Piper,
        RockerChick,
        Sikowitz,
        TrendSetter,
        Security_1,
        /// <summary>
        /// Count is the number of patron types and is not itself a patron.
        /// </summary>
        Count
    }

    [System.Serializable]
    public enum EnemyType
    {
        /// <summary>
        /// None has value 0 and no prefab, which is why PlaceEnemy subtracts one from an enemy's
        /// value to index mEnemies.
        /// </summary>
        None,
        FootballPlayer,
		Robot,
		RCKid,
		Photographer,
		Fisherman,
		CrazyLady,
		Wizard,
		Rat,
		Nevel,
		SanitationWorker,
		HamCho,
		Count
    }

    #endregion Enums

    #region Other Structs
    [System.Serializable]
    public struct PatronData
    {
        public PatronType Type;
        public int SpawnChance;
    }

    [System.Serializable]
    public struct EnemyData
    {
        public EnemyType Type;
        public int SpawnChance;
    }

    #endregion Other Structs

    #region Private Members

    private WindowState mCurrentWindowState = WindowState.Closed;
    private PatronData mCurrentPatronData;
    private GameObject mCurrentPerson;

    [SerializeField]
    private PatronData[] mPatronsData;

    [SerializeField]
    private EnemyData[] mEnemiesData;
    private MeshRenderer mMeshRenderer;
    /// <summary>
    /// The one enemy type that acts as a patron as soon as it is placed; SetupWindow copies it from
    /// UnlockManager.
    /// </summary>
    private EnemyType mChangeToPatron;
    /// <summary>
    /// Added to the defeat delay of every placed enemy that is not mChangeToPatron, so such enemies
    /// stay away longer after defeat.
    /// </summary>
    private float mDisableTimer;
    /// <summary>
    /// Spawn chances copied in the same order as mPatronsData; SetPatronsData must fill it before
    /// PlacePatron runs on a window without a balcony.
    /// </summary>
    private int[] mPatronWeights;
    private int[] mEnemiesWeights;
    /// <summary>
    /// While this is true, PlacePatron places nothing, and PlacePerson and ReOpen take their enemy
    /// branches.
    /// </summary>
    private bool mIsEnemy;
    /// <summary>
    /// Set only by PlaceBalcony; a window with a balcony takes only a Cowboy patron.
    /// </summary>
    private GameObject mBalcony;
    #endregion Private Members

    #region Public Members
    public GameObject mWindowOpen;
    public Money mCube;
    /// <summary>
    /// Indexed by PatronType value, so its order has to match the enum.
    /// </summary>
    public GameObject[] mPatrons;
    /// <summary>
    /// Indexed by EnemyType value minus one, since None has no prefab.
    /// </summary>
    public GameObject[] mEnemies;
    public int mChanceOfACUnit = 0;
    public int mChanceOfPie = 0;
    public int mChanceOfClear = 0;
    public GameObject mACUnit;
    public GameObject mPatronSlot;
    public Floor mFloor;
    public SkeletonAnimation mAnimation;
    public SkeletonAnimation mEnemyAnimation;

    /// <summary>
    /// Time.time after which CheckForReOpen reopens the window; 0 means no reopen is pending.
    /// WindowEnemy sets it after a defeat, and RemovePatron clears it.
    /// </summary>
    public float mReOpenTime;

    public bool IsEnemy
    {
        get
        {
            return mIsEnemy;
        }
    }

    public WindowState CurrentWindowState
    {
        get
        {
            return mCurrentWindowState;
        }
    }

    public GameObject CurrentPerson
    {
        get
        {
            return mCurrentPerson;
        }
    }

    public PatronData CurrentPatronData
    {
        get
        {
            return mCurrentPatronData;
        }
    }

    public bool HasBalcony
    {
        get
        {
            return mBalcony != null;
        }
    }

    #endregion Public Members

    #region MonoBehavior

    private string mAudioOpenKey = "WindowOpen";
    private string mAudioCloseKey = "WindowClose";

    #endregion MonoBehavior

    #region Window

    public void SetupWindow()
    {
        if (mMeshRenderer == null)
        {
            mMeshRenderer = gameObject.GetComponent<MeshRenderer>();
        }

        // The values are copied here, so later changes on UnlockManager take effect only when
        // SetupWindow runs again.
        mDisableTimer = WorldManager.Instance.UnlockManager.DisableTimer;
        mChangeToPatron = WorldManager.Instance.UnlockManager.EnemyToPatron;
    }

    public bool Blocked()
    {
        // An active AC unit blocks the window, and both placement methods refuse while it is
        // shown.
        return mACUnit.activeSelf;
    }

    public void Unblock()
    {
        mACUnit.SetActive(false);
    }

    public void SetPatronsData(PatronData[] i_data)
    {
        mPatronsData = i_data;
        // The weights keep the order of the data, so an index drawn from the weights is also an
        // index into mPatronsData.
        mPatronWeights = new int[mPatronsData.Length];
        for (int i = 0; i < mPatronsData.Length; ++i)
        {
            mPatronWeights[i] = mPatronsData[i].SpawnChance;
        }
    }

    public void SetEnemiesData(EnemyData[] i_data)
    {
        mEnemiesData = i_data;
        mEnemiesWeights = new int[mEnemiesData.Length];
        for (int i = 0; i < mEnemiesData.Length; ++i)
        {
            mEnemiesWeights[i] = mEnemiesData[i].SpawnChance;
        }
    }

    public bool PlacePatron(PatronData[] nearbyPatrons)
    {
        // With a balcony, only the first Cowboy entry is placed, and only into an empty window;
        // without a balcony, the loop below never keeps a Cowboy.
        if(HasBalcony )
        {
            for(int i = 0; i < mPatronsData.Length; ++i)
            {
                if (mPatronsData[i].Type == PatronType.Cowboy && mCurrentPerson == null)
                {
                    PlacePerson(mPatrons[(int)mPatronsData[i].Type],EnemyType.None);
                    mCurrentPatronData = mPatronsData[i];
                    return true;
                }
            }
            return false;
        }
        else
        {
            // Weights are scaled by 100 so that a rejected type, dropped to weight 1 below, keeps
            // far less chance than the rest; for example, chances 3 and 5 become 300 and 500.
            int[] weights = new int[mPatronWeights.Length];
            for (int i = 0; i < weights.Length; ++i)
            {
                weights[i] = mPatronWeights[i] * 100;
            }

            if (mCurrentPerson == null && mACUnit.activeSelf == false && mPatronWeights != null && mPatronWeights.Length > 0)
            {
                int randomPatronIndex = WeighedIndex.RandomWeighedIndex(weights);

                if (randomPatronIndex == -1)
                {
                    return false;
                }

                int attempts = 50;
                // Up to 50 redraws avoid types already in nearbyPatrons. Because && binds tighter
                // than ||, a Cowboy draw keeps the loop going even after attempts run out, until a
                // non-Cowboy is drawn or the draw gives -1. When attempts run out, a duplicate
                // type is kept.
                while (attempts > 0 && indexOfPatron(nearbyPatrons, mPatronsData[randomPatronIndex].Type) == -1 || mPatronsData[randomPatronIndex].Type == PatronType.Cowboy)
                {
                    --attempts;
                    // A rejected patron keeps weight 1 rather than 0, so it can still be chosen;
                    // a Cowboy, never placed here, drops to 0, and with nothing else left the pick
                    // gives -1.
                    weights[randomPatronIndex] = mPatronsData[randomPatronIndex].Type == PatronType.Cowboy ? 0 : 1;
                    randomPatronIndex = WeighedIndex.RandomWeighedIndex(weights);

                    if (randomPatronIndex == -1)
                    {
                        return false;
                    }
                }

                // An enemy window gets no patron even after a type has been drawn.
                if (randomPatronIndex > -1 && !mIsEnemy)
                {
                    mIsEnemy = false;
                    PlacePerson(mPatrons[(int)mPatronsData[randomPatronIndex].Type],EnemyType.None);
                    mCurrentPatronData = mPatronsData[randomPatronIndex];
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Returns -1 when the type already appears among nearbyPatrons and otherwise the type's enum
    /// value, so callers test only for -1; Rocker with a Rocker nearby gives -1, and with none it
    /// gives 1.
    /// </summary>
    private int indexOfPatron(PatronData[] nearbyPatrons, PatronType type)
    {
        for(int i = 0; i <nearbyPatrons.Length; ++i)
        {
            if(nearbyPatrons[i].Type == type)
            {
                return -1;
            }
        }
        return (int)type;
    }
    public bool PlaceEnemy()
    {
        if (mCurrentPerson == null && mACUnit.activeSelf == false && mEnemiesWeights != null && mEnemiesWeights.Length > 0)
        {
            int randomEnemyIndex = WeighedIndex.RandomWeighedIndex(mEnemiesWeights);
            // When AscentManager.ForceBaddy is set and entry 0 was drawn, the pick moves to entry
            // 1 and the flag is cleared, so a forced draw skips the first table entry once.
            if(randomEnemyIndex == 0 && WorldManager.Instance.mAscentManager.ForceBaddy && mEnemiesData.Length > 1)
            {
                ++randomEnemyIndex;
                WorldManager.Instance.mAscentManager.ForceBaddy = false;
            }

            // An entry 0 of type None stands for an empty draw, so the window stays closed.
            if(mEnemiesData[0].Type == EnemyType.None && randomEnemyIndex == 0)
            {
                return false;
            }

            if (randomEnemyIndex > -1)
            {
                // This is set before PlacePerson so that the enemy animation branch is taken
                // there.
                mIsEnemy = true;
                EnemyType randomEnemy = mEnemiesData[randomEnemyIndex].Type;
				// For example, Robot has value 2 and uses mEnemies[1].
				int prefabIndex = (int)randomEnemy - 1;
                GameObject enemy = mEnemies[prefabIndex];
                PlacePerson(enemy,randomEnemy);
                return true;
            }
        }

        return false;
    }

    public bool PlaceBalcony()
    {
        mBalcony = Object.Instantiate(WorldManager.Instance.mLevelManager.mCowboyBalcony);
        
        Debug.Log(mBalcony.transform.localPosition);
        // Passing false keeps the prefab's local position, so the balcony sits relative to this
        // window.
        mBalcony.transform.SetParent(transform, false);
        Debug.Log(mBalcony.transform.localPosition);
        Debug.Log("Place Balcony");
        return true;
    }
    public void RemovePatron()
    {
        CloseWindow();
        Destroy(mCurrentPerson);
        mCurrentPerson = null;
        // Zeroing the time stops CheckForReOpen from reopening a window that is now empty.
        mReOpenTime = 0;
    }

    public void CloseWindow()
	{
		// Each animation is switched only if it is active and enabled, so a window can close on
		// either the enemy or the patron animation, or on both.
		if (mEnemyAnimation.isActiveAndEnabled) 
		{
			mEnemyAnimation.state.ClearTrack (0);
			mEnemyAnimation.state.SetAnimation (0,"enemyWindow_close", false);
		}

        if (mAnimation.isActiveAndEnabled)
        {
			mAnimation.state.ClearTrack(0);
			mAnimation.state.SetAnimation(0,"customerWindow_off", true);
			mAnimation.state.AddAnimation (0, "window_close_building01", false, 0);
        }
 
        AudioManager.Instance.PlayEffect((int)AudioManager.AudioType.Nonspacial, mAudioCloseKey);
        UpdateWindowState(WindowState.Closed);
        // The RemoveTarget signal undoes the AddTarget sent by PlacePerson.
        Signal.Send<WindowOpening>("RemoveTarget", mWindowOpen.GetComponent<WindowOpening>());
    }
	
	

    public void ReOpen()
    {
        // With mIsEnemy true, mCurrentPerson must still hold a WindowEnemy. One that has turned
        // into a patron reopens through the patron animation and then loops customerWindow_on,
        // while other enemies use the enemy animation. A plain patron window only replays the
        // opening animation.
        if (mIsEnemy)
        {
			WindowEnemy wEnemy = mCurrentPerson.GetComponent<WindowEnemy>();
            if (wEnemy.Patron)
            {
                mAnimation.state.ClearTrack(0);
                mAnimation.state.SetAnimation(0,"window_open_building01", false);
                mAnimation.state.AddAnimation(0,"customerWindow_on", true, 0);
            }
            else
            {
                mEnemyAnimation.state.ClearTrack(0);
                mEnemyAnimation.state.SetAnimation(0,"enemyWindow_open", false);
			
            }
        }
        else
        {
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0,"window_open_building01", false);
        }

        AudioManager.Instance.PlayEffect((int)AudioManager.AudioType.Nonspacial, mAudioOpenKey);
        UpdateWindowState(WindowState.Open);
    }

    public void TurnEnemyToPatron()
    {
        if (mCurrentPerson != null)
        {
            WindowEnemy wEnemy = mCurrentPerson.GetComponent<WindowEnemy>();

            if (wEnemy != null)
            {
                // The enemy animation is hidden and the patron animation shown before the
                // WindowEnemy switches to its Idle2 patron loop.
                mEnemyAnimation.gameObject.SetActive(false);
                mAnimation.gameObject.SetActive(true);
                wEnemy.SetAsPatron(true);
            }
        }
    }

    /// <summary>
    /// PlacePerson calls this for each enemy it places. The type is stored on the WindowEnemy; the
    /// unlocked type turns into a patron at once, and any other type gets mDisableTimer added to
    /// mDefeatDelay, which WindowEnemy adds to Time.time when it closes the window after defeat.
    /// </summary>
    public void EnemyAsPatron(EnemyType i_type)
    {
        WindowEnemy wEnemy = mCurrentPerson.GetComponent<WindowEnemy>();
        if (wEnemy != null)
        {
            wEnemy.EnemyType = i_type;
            if (mChangeToPatron == i_type)
            {
                TurnEnemyToPatron();
            }
            else
            {
                wEnemy.mDefeatDelay += mDisableTimer;
            }
        }
    }

    public void EnemyAsEnemy()
    {
        if (mCurrentPerson != null)
        {
            WindowEnemy wEnemy = mCurrentPerson.GetComponent<WindowEnemy>();

            if (wEnemy != null)
            {
                // The unlocked type stays a patron even here, so only other types go back to the
                // enemy animation and set mIsEnemy.
                if (mChangeToPatron == wEnemy.EnemyType)
                {
                    mEnemyAnimation.gameObject.SetActive(false);
                    mAnimation.gameObject.SetActive(true);
                    wEnemy.SetAsPatron(true);
                }
                else
                {
                    mIsEnemy = true;
                    mEnemyAnimation.gameObject.SetActive(true);
                    mAnimation.gameObject.SetActive(false);
                    wEnemy.SetAsPatron(false);
                }
            }
        }
    }

    public void ShowMoney(int tips)
    {
        mCube.gameObject.SetActive(true);
        mCube.SetTips = tips;
        // Immediate hiding goes through ImmediateRemove and RemovePatron, which closes the window
        // and destroys the person while the money stays visible.
        HidePerson(true);
    }

    public void DontShowMoney()
    {
        mCube.gameObject.SetActive(false);
    }

    public void PizzaDelivered()
    {
        if (mCurrentPerson != null)
        {
            WindowPerson wPerson = mCurrentPerson.GetComponent<WindowPerson>();
            wPerson.PizzaDelivered();
        }
    }

    public void HidePerson(bool immediate)
    {
        if (mCurrentPerson != null)
        {
            WindowPerson wPerson = mCurrentPerson.GetComponent<WindowPerson>();

            if (wPerson != null)
            {
                // Immediate removal goes straight to RemovePatron, while the other path uses
                // Cleanup, which subclasses may override. In both cases the window is then marked
                // closed with the patron animation showing.
                if (immediate)
                {
                    wPerson.ImmediateRemove();
                }
                else
                {
                    wPerson.Cleanup();
                }
            }

            mCurrentWindowState = WindowState.Closed;
            mWindowOpen.SetActive(false);
			mEnemyAnimation.gameObject.SetActive(false);
            mAnimation.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fixes the window in one state for good. Its own collider is destroyed, and for an open
    /// window the opening's collider is destroyed too, so it stops registering hits.
    /// </summary>
    public void StaticWindow(WindowState i_state)
    {
        mCurrentWindowState = i_state;

        if (mMeshRenderer == null)
        {
            mMeshRenderer = gameObject.GetComponent<MeshRenderer>();
        }

        mWindowOpen.SetActive(mCurrentWindowState == WindowState.Open);

        Destroy(gameObject.GetComponent<Collider>());

        if (i_state == WindowState.Open)
        {
            Destroy(mWindowOpen.GetComponent<Collider>());
        }
    }
    #endregion Window

    #region Private Methods

    private void PlacePerson(GameObject person,EnemyType i_type)
    {
        // mIsEnemy must already be set by the caller, because it picks the branch here and decides
        // at the end whether the new person is hidden.
        if (mIsEnemy) //  enemy
        {
            mEnemyAnimation.gameObject.SetActive(true);
            mAnimation.gameObject.SetActive(false);
        }
        else //  patron
        {
            if (mAnimation.isActiveAndEnabled == false)
            {
                mAnimation.gameObject.SetActive(true);
            }

            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0,"window_open_building01", false);

            AudioManager.Instance.PlayEffect((int)AudioManager.AudioType.Nonspacial, mAudioOpenKey);
        }

        UpdateWindowState(WindowState.Open);
        // Parenting comes before zeroing the local position, so the person lands at the slot's
        // origin.
        mCurrentPerson = Object.Instantiate(person);
        mCurrentPerson.transform.parent = mPatronSlot.transform;
        mCurrentPerson.transform.localPosition = Vector3.zero;

        WindowPerson wPerson = mCurrentPerson.GetComponent<WindowPerson>();
        // Every prefab in mPatrons and mEnemies needs a WindowPerson, because SetWindow is called
        // on it without a null check.
        wPerson.SetWindow(this);
        PayingPatron wPayingPatron = mCurrentPerson.GetComponent<PayingPatron>();
        if(wPayingPatron != null)
        {
            // For example, a 10 s duration with a modifier of 0.8 becomes 8 s.
            wPayingPatron.mDuration *= WorldManager.Instance.mAscentManager.PatronDurationModifier;
        }
        if (i_type == EnemyType.RCKid)
        {
            PlaceRCKid(mFloor);
        }

        Signal.Send<WindowOpening>("AddTarget", mWindowOpen.GetComponent<WindowOpening>());

        // EnemyAsPatron runs after the person is set up, and for enemies the person is deactivated
        // only after that, once its type is stored.
        if (i_type != EnemyType.None)
        {
            EnemyAsPatron(i_type);
        }
        if(mIsEnemy)
        {
            mCurrentPerson.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the RC kid's drone and all its drone positions forward along local z: by 0.6 in
    /// borough model 2, and by 2.5 in borough model 3 unless the floor model index is 0. Other
    /// boroughs are left unchanged.
    /// </summary>
    private void PlaceRCKid(Floor i_floor)
    {
        int currentBorough = WorldManager.Instance.mBoroughManager.Borough.BuildingModelIndex;
        int currentBuildingType = i_floor.ModelIndex;

        switch (currentBorough)
        {
	        case 0:
	            break;
		    case 1:
		        break;
		    case 2:
				RCEnemy rc_Enemy = mCurrentPerson.GetComponent<RCEnemy>();
                GameObject[] positions = rc_Enemy.mDronePositions;
                Vector3 modification = rc_Enemy.mRcDrone.transform.localPosition;
                modification.z += 0.6f;
                rc_Enemy.mRcDrone.transform.localPosition = modification;
                for(int i = 0; i < positions.Length; ++i)
                {
                    Vector3 mod = positions[i].transform.localPosition;
                    mod.z += 0.6f;
                    positions[i].transform.localPosition = mod;
                }
		        break;
		    case 3:
				if(currentBuildingType!= 0)
				{
					RCEnemy rcEnemy = mCurrentPerson.GetComponent<RCEnemy>();
                    GameObject[] dronePositions = rcEnemy.mDronePositions;
                    Vector3 mod = rcEnemy.mRcDrone.transform.localPosition;
                    mod.z += 2.5f;
                    rcEnemy.mRcDrone.transform.localPosition = mod;
                    for(int i = 0; i < dronePositions.Length; ++i)
                    {
                        Vector3 v = dronePositions[i].transform.localPosition;
                        v.z += 2.5f;
                        dronePositions[i].transform.localPosition = v;
                    }
				}
		        break;
		    case 4:
    	        break;
    	    default:
	            break;
        }
    }
    private void UpdateWindowState(WindowState state)
    {
        mCurrentWindowState = state;
        // The opening object is active only while the window is open, and that object is what
        // receives pizza collisions.
        mWindowOpen.SetActive(state == WindowState.Open);
    }

    public void CheckForReOpen()
    {
        // Nothing reopens during an AscentManager transition.
        if(WorldManager.Instance.mAscentManager.Transition)
        {
            return;
        }
        // If the window's floor is not among the current floors, the time stays set and the check
        // repeats on later calls.
        if (mReOpenTime != 0 && Time.time > mReOpenTime)
        {
            Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
            for (int i = 0; i < floors.Length; ++i)
            {
                if (floors[i] == mFloor)
                {
                    mReOpenTime = 0;
                    ReOpen();
                }
            }
        }
    }

    #endregion Private Methods
}
