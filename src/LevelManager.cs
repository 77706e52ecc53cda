/*
 * Stacks floor prefabs into buildings. A build at the world origin is the playable level. It fills
 * mFloorArray, mActiveFloors and mRoof, and gives windows the spawning data from SetSpawningData,
 * which must be called first. It then places enemies and then balconies, and builds two background
 * buildings by calling BuildLevel again at other positions. Those keep only static windows and one
 * model per floor, and are held in mStaticBuildings. RemoveBuilding destroys both kinds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{

    public GameObject mCowboyBalcony;

    /// <summary>
    /// Prefabs indexed by the model index passed to BuildLevel, so each array needs an entry at
    /// that index.
    /// </summary>
    public GameObject[] mRoofs;
    public GameObject[] mFloors;
    public GameObject[] mGroundFloor;

    private GameObject mBuilding;
    private List<GameObject> mStaticBuildings;


    private GameObject mRoof;

    /// <summary>
    /// Regular floors of the playable building only, so entry 0 is floor 1.
    /// </summary>
    private List<Floor> mActiveFloors = new List<Floor>();
    /// <summary>
    /// All playable floors by floor number: 0 is the ground floor and floors + 1 is the roof.
    /// </summary>
    private Floor[] mFloorArray;


    private Window.PatronData[] mPatronsData;
    private Window.EnemyData[] mEnemiesData;


    private float mBuildingHeight;
    private int mTopFloor;
    private int mModelIndex;

    public int TopFloor
    {
        get { return mTopFloor; }
    }

    public Floor[] Floors
    {
        get { return mFloorArray; }
    }

    public List<Floor> ActiveFloors
    {
        get { return mActiveFloors; }
    }

    public GameObject Roof
    {
        get { return mRoof; }
    }

    public float BuildingHeight
    {
        get { return mBuildingHeight; }
        set { mBuildingHeight = value; }
    }

    public Window.PatronData[] PatronsData
    {
        get { return mPatronsData; }
        set { mPatronsData = value; }
    }

    public Window.EnemyData[] EnemeiesData
    {
        get { return mEnemiesData; }
        set { mEnemiesData = value; }
    }

    /// <summary>
    /// Finishes every Open window on the ascent manager's current floors. Enemies are removed and
    /// other patrons count as delivered; null slots are skipped.
    /// </summary>
    public void ClearScreen()
    {
        Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
        for (int i = 0; i < floors.Length; i++)
        {
            Window[] windows = floors[i].ActiveWindows;

            for (int j = 0; j < windows.Length; j++)
            {
                if (windows[j] != null && windows[j].CurrentWindowState == Window.WindowState.Open)
                {
                    if (windows[j].IsEnemy)
                    {
                        windows[j].RemovePatron();
                    }
                    else
                    {
                        windows[j].PizzaDelivered();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Call before BuildLevel, which hands this data to each new window. Patron chances are scaled
    /// first; enemy data is kept as given.
    /// </summary>
    public void SetSpawningData(Window.PatronData[] i_patrons, Window.EnemyData[] i_enemies)
    {
        mPatronsData = AddPatronModifier(i_patrons);
        mEnemiesData = i_enemies;
    }

    public float BuildLevel(Vector3 position, int floors, int windows, int modelIndex)
    {
        mModelIndex = modelIndex;

        // Only one playable building may exist, so the origin build returns -1 without building
        // until RemoveBuilding clears mBuilding. Non-zero positions skip this guard, which lets
        // CreateStaticBuildings call back in.
        if (mBuilding != null && position == Vector3.zero)
        {
            return -1;
        }

        if (position != Vector3.zero && mStaticBuildings == null)
        {
            mStaticBuildings = new List<GameObject>();
        }

        if (position == Vector3.zero) //only the one with "position = zero" is the actual playable level
        {
            // TopFloor is the roof's index. Example: floors = 20 gives an array of 22, with the
            // ground at 0, regular floors at 1 to 20, and the roof and TopFloor at 21.
            mTopFloor = floors + 1;
            mFloorArray = new Floor[floors + 2]; //ground floor + floors + roof
        }

        GameObject building = new GameObject("Building");
        building.transform.position = position;

        BuildingHeight = 0;

        for (int i = 0; i < floors + 2; i++)
        {
            GameObject floor = null;

            if (i == 0)
            {
                floor = mGroundFloor[modelIndex];
            }
            else if (i == floors + 1)
            {
                floor = mRoofs[modelIndex];
            }
            else
            {
                floor = mFloors[modelIndex];
            }

            GameObject floorObject = Instantiate(floor);	//instantiate the floor prefab
            floorObject.name = "Floor " + i;
            floorObject.transform.parent = building.transform;
            // Floors stack by collider height: each is centred half its height above the running
            // total, which then grows by its full height. Example: a ground floor with extents.y 2
            // sits at 2 and the total becomes 4; a floor with extents.y 1.5 then sits at 5.5 and
            // the total becomes 7.
            floorObject.transform.localPosition = new Vector3(0, BuildingHeight + floorObject.GetComponent<BoxCollider>().bounds.extents.y, 0);
            BuildingHeight += floorObject.GetComponent<BoxCollider>().bounds.extents.y * 2f;

            
            //build the floor
            Floor floorComp = floorObject.GetComponent<Floor>();

            floorComp.Index = i;
            floorComp.SetupPlinko(i);

            floorComp.SetupFloor(i, windows);

            if (position == Vector3.zero)
            {
                mFloorArray[i] = floorComp;
            }
            else
            {
                floorComp.TurnOnPlink(false);
            }

            if (i != 0 && i != floors + 1)
            {
                Window[] curWindows = new Window[windows];

                if (position == Vector3.zero)
                {
                    mActiveFloors.Add(floorComp);
                }

                if (position == Vector3.zero)
                {

                    for (int j = 0; j < windows; j++)
                    {
                        // Playable windows start Closed and get the spawning data; slots that
                        // SetUpWindow leaves null are skipped.
                        curWindows[j] = floorComp.SetUpWindow(j, Window.WindowState.Closed);

                        if (curWindows[j] != null)
                        {
                            curWindows[j].SetPatronsData(mPatronsData);
                            curWindows[j].SetEnemiesData(mEnemiesData);
                        }
                    }
                }
                else
                {
                    // A background floor keeps only the model at its ModelIndex, shows its static
                    // windows and destroys its dynamic ones.
                    if (floorComp.mFloorModels.Length > 1)
                    {
                        for (int j = 0; j < floorComp.mFloorModels.Length; j++)
                        {
                            if (j != floorComp.ModelIndex) //get rid of the extra environment objects
                            {
                                Destroy(floorComp.mFloorModels[j].gameObject);
                            }
                        }
                    }

                    if (floorComp.mStaticWindows != null)
                    {
                        floorComp.mStaticWindows.gameObject.SetActive(true); //turn on static windows
                    }

                    for (int j = 0; j < windows; j++)
                    {
                        Window window = floorComp.Windows[j];
                        if (window != null)
                        {
                            Destroy(window.gameObject); //get rid of the dynamic windows
                        }
                    }
                }
            }
            else if (i == floors + 1 && position == Vector3.zero)
            {
                mRoof = floorObject;
            }
        }

        if (position == Vector3.zero)
        {
            //for new users: force an enemy until the enemy tutorial has been shown
            if (!WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Enemy))
            {
                WorldManager.Instance.mAscentManager.ForceBaddy = true;
            }

            // Enemies are placed before balconies so PlaceCowboys can see which windows already
            // hold an enemy.
            PlaceEnemies();
            PlaceCowboys();

            mBuilding = building;

            // mBuilding and mModelIndex are set by now, and the background calls pass positions
            // off the origin, so they take the other branches and end up in mStaticBuildings.
            CreateStaticBuildings(floors, windows);
        }
        else
        {
            mStaticBuildings.Add(building);
        }

        return BuildingHeight;
    }

    

    /// <summary>
    /// Puts one enemy in each group of mJumpFloors active floors, so that step must be positive.
    /// The floor is i plus Random.Range(floorStart, mAscentFloors - 1), whose top is exclusive,
    /// clamped to the last floor. Example: with mAscentFloors 5, mJumpFloors 5 and 12 floors,
    /// groups start at 0, 5 and 10 and give floors 1 to 3, 5 to 8 and 10 to 11.
    /// </summary>
    private void PlaceEnemies() //one enemy per group of jump floors
    {
        for (int i = 0; i < mActiveFloors.Count - 1; i += WorldManager.Instance.mAscentManager.mJumpFloors)
        {
            if (i > mActiveFloors.Count - 1) { break; }

            int floorChallenge = WorldManager.Instance.mAscentManager.mAscentFloors - 1;
            int floorStart = 0;

            // The first group starts at 1, so the lowest regular floor never gets an enemy.
            if (i == 0) floorStart = 1;

            int enemyFloor = UnityEngine.Random.Range(floorStart, floorChallenge) + i;
            if (enemyFloor >= mActiveFloors.Count) { enemyFloor = mActiveFloors.Count - 1; }

            if (mActiveFloors.Count < enemyFloor)
            {
                Debug.LogError("mActiveFloors.count(" + mActiveFloors.Count + ") < enemyFloor(" + enemyFloor + ")");
                return;
            }
            if (mActiveFloors[enemyFloor].ActiveWindows == null)
            {
                Debug.LogError("mActiveFloors[enemyFloor(" + enemyFloor + ")].ActiveWindows == null");
                return;
            }

            int windowIndex = UnityEngine.Random.Range(0, mActiveFloors[enemyFloor].ActiveWindows.Length);

            Window window = mActiveFloors[enemyFloor].ActiveWindows[windowIndex];
            if (window == null) { continue; }

            window.PlaceEnemy();
        }
    }

    /// <summary>
    /// Each group rolls once against the cowboy share of the total patron spawn weight, then picks
    /// a floor and a window the same way PlaceEnemies does.
    /// </summary>
    private void PlaceCowboys() //at most one balcony per group of jump floors
    {
        int totalWeight = 0;
        int weightCowboy = 0;

        for (int i = 0; i < mPatronsData.Length; i++)
        {
            totalWeight += mPatronsData[i].SpawnChance;

            if (mPatronsData[i].Type == Window.PatronType.Cowboy)
            {
                weightCowboy = mPatronsData[i].SpawnChance;
            }
        }

        // Example: weights of 60, 30 for Cowboy and 10 give 0.3. A zero total gives NaN, so every
        // roll below fails and no balcony is placed. Only the last Cowboy entry counts.
        float chance = ((float)weightCowboy) / ((float)totalWeight);

        for (int i = 0; i < mActiveFloors.Count - 1; i += WorldManager.Instance.mAscentManager.mJumpFloors)
        {
            if (UnityEngine.Random.Range(0f, 1f) < chance)
            {
                if (i > mActiveFloors.Count - 1) { break; }

                int floorChallenge = WorldManager.Instance.mAscentManager.mAscentFloors - 1;
                int floorStart = 0;

                if (i == 0) floorStart = 1;

                int enemyFloor = UnityEngine.Random.Range(floorStart, floorChallenge) + i;
                if (enemyFloor >= mActiveFloors.Count) { enemyFloor = mActiveFloors.Count - 1; }

                if (mActiveFloors.Count < enemyFloor)
                {
                    return;
                }
                if (mActiveFloors[enemyFloor].ActiveWindows == null)
                {
                    return;
                }

                int windowIndex = UnityEngine.Random.Range(0, mActiveFloors[enemyFloor].ActiveWindows.Length);

                Window window = mActiveFloors[enemyFloor].ActiveWindows[windowIndex];
                // A null or enemy window ends the whole loop, so no later group gets a balcony.
                if (window == null || window.IsEnemy) { break; }

                window.PlaceBalcony(); 
            }
        }
    }

    public Vector3 GetBuildingLocation()
    {
        return mBuilding.transform.position;
    }

    /// <summary>
    /// Half the first floor prefab's collider depth (size.z) times its local z scale. Example:
    /// size.z 4 and scale 1.5 give 3.
    /// </summary>
    public float GetFloorSize()
    {
        BoxCollider bc = mFloors[0].GetComponent<BoxCollider>();

        float height = bc.size.z * 0.5f;
        float floorScale = mFloors[0].transform.localScale.z;

        return floorScale * height;
    }

    /// <summary>
    /// Destroys the playable and background buildings and empties their lists, which lets the next
    /// origin BuildLevel proceed.
    /// </summary>
    public void RemoveBuilding()
    {
        Destroy(mBuilding);
        mBuilding = null;

        mActiveFloors.Clear();

        for (int i = 0; i < mStaticBuildings.Count; i++)
        {
            Destroy(mStaticBuildings[i]);
        }

        mStaticBuildings.Clear();
    }

    public void ShowMoney()
    {
        for (int i = 0; i < mActiveFloors.Count; i++)
        {
            mActiveFloors[i].ShowMoney();
        }
    }

    public void DontShowMoney()
    {
        for (int i = 0; i < mActiveFloors.Count; i++)
        {
            for (int j = 0; j < mActiveFloors[i].Windows.Length; j++)
            {
                mActiveFloors[i].DontShowMoney();
            }
        }
    }

    /// <summary>
    /// Copies count entries of mFloorArray from start, with the end clamped to mActiveFloors.Count
    /// + 1 so the roof is left out. Example: with 20 floors, start 18 and count 5, end 23 is
    /// clamped to 21 and floors 18 to 20 are returned.
    /// </summary>
    public Floor[] GetFloors(int start, int count)
    {
        int end = start + count;

        if (end > mActiveFloors.Count + 1)
        {
            end = mActiveFloors.Count + 1;
        }

        Floor[] retFloors = new Floor[end - start];

        int j = 0;
        for (int i = start; i < end; i++)
        {
            retFloors[j] = mFloorArray[i];
            j++;
        }

        return retFloors;
    }

    /// <summary>
    /// Scales the SpawnChance of every patron type at or after Security_1 in enum order by
    /// UnlockManager.PatronModifier, truncating to int. Example: 10 × 1.25 = 12.5 becomes 12.
    /// </summary>
    private Window.PatronData[] AddPatronModifier(Window.PatronData[] i_patrons)
    {
        Window.PatronData[] patrons = new Window.PatronData[i_patrons.Length];
        i_patrons.CopyTo(patrons, 0);
        for (int i = 0; i < i_patrons.Length; i++)
        {
            if (i_patrons[i].Type >= Window.PatronType.Security_1)
            {
                patrons[i].SpawnChance = (int)(patrons[i].SpawnChance * WorldManager.Instance.UnlockManager.PatronModifier);
            }
        }
        return patrons;
    }

    private Window.EnemyData[] AddEnemyModifier(Window.EnemyData[] i_enemies)
    {
        Window.EnemyData[] enemies = new Window.EnemyData[i_enemies.Length];
        i_enemies.CopyTo(enemies, 0);
        for (int i = 0; i < i_enemies.Length; i++)
        {
            if (i_enemies[i].Type > Window.EnemyType.HamCho)
            {
                enemies[i].SpawnChance = (int)(enemies[i].SpawnChance * WorldManager.Instance.UnlockManager.EnemyModifier);
            }
        }
        return enemies;
    }

    /// <summary>
    /// The two background buildings sit two floor depths back (4 × half depth) and one floor width
    /// to either side: x starts at +width, then moves two widths to -width. Heights come from
    /// Random.Range(floors - 10, floors), so 20 floors gives 10 to 19.
    /// </summary>
    private void CreateStaticBuildings(int floors, int windows)
    {
        float xOffset = mActiveFloors[0].GetComponent<BoxCollider>().bounds.extents.x * 2f;
        float xPos = xOffset * 4f;

        xPos = xOffset;

        float zPos = mActiveFloors[0].GetComponent<BoxCollider>().bounds.extents.z * 4f;

        for (int i = 0; i < 2; i++)
        {
            Vector3 pos = Vector3.zero;
            pos.x = xPos;
            pos.z = zPos;

            int height = UnityEngine.Random.Range(floors - 10, floors);

            BuildLevel(pos, height, windows, mModelIndex);

            xPos -= xOffset * 2f;
        }
    }
}
