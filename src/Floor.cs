/*
 * Manages one building floor: it picks which of several floor layouts to show, turns chosen window
 * slots into active windows, and then drives those windows as a group. SetupFloor must run first,
 * because it allocates the active-window array that every later call indexes by slot. SetUpWindow
 * and SetUpStaticWindow fill that array slot by slot. The other methods walk it, skipping empty
 * slots, to show tips, switch enemies between enemy and patron behaviour, open enemy windows or
 * find a balcony. Tips added through AddTip are held here and handed to one random window by
 * ShowMoney.
 */
using System;
using UnityEngine;

public class Floor : MonoBehaviour
{
    public FloorModel[] mFloorModels;
    public GameObject[] mCameraSwap;
    public GameObject mStaticWindows;
    public PlinkoSetup mPlinko;
    /// <summary>
    /// Indexed by window slot and sized in SetupFloor; a slot stays null until a window is set up
    /// there.
    /// </summary>
    Window[] mActiveWindows;
    int mIndex;
    bool mBaddyPlaced;
    int mTips;
    /// <summary>
    /// Which entry of mFloorModels is in use; 0 unless SetupFloor picks model 1 or 2.
    /// </summary>
    int mModelIndex;

    public int ModelIndex {  get { return mModelIndex; } }
    public bool BaddyPlaced { get { return mBaddyPlaced; } set { mBaddyPlaced = true; } }
    public Window[] Windows
    {
        get
        {
            return mFloorModels[mModelIndex].Windows();
        }
    }

    public GameObject[] CameraSwap
    {
        get
        {
            return mCameraSwap;
        }
    }

    public int Index { get { return mIndex; } set { mIndex = value; } }

    public Window[] ActiveWindows
    {
        get
        {
            return mActiveWindows;
        }

        set
        {
            mActiveWindows = value;
        }
    }

    /// <summary>
    /// Each frame, gives every enemy window a chance to reopen; does nothing until SetupFloor has
    /// allocated mActiveWindows.
    /// </summary>
    public void Update()
    {
        if(mActiveWindows != null)
        {
            for (int i = 0; i < mActiveWindows.Length; i++)
            {
                if(mActiveWindows[i] != null && mActiveWindows[i].IsEnemy)
                {
                    mActiveWindows[i].CheckForReOpen();
                }
            }
        }
    }

    public void SetupFloor(int i_index, int i_windows)
    {
        // Allocated before the early return, so single-model floors still get a slot array.
        mActiveWindows = new Window[i_windows];

        mModelIndex = 0;
        if (mFloorModels.Length <= 1)
            return;
        // The integer Range excludes its max, so chance is 0 to 100. Values 0-20 pick model 1, and
        // 21-50 pick model 2 only when a third model exists. Anything else keeps model 0 with no
        // visibility change; e.g. chance 35 on a two-model floor keeps model 0.
        int chance = UnityEngine.Random.Range(0, 101);

        if (chance <= 20)
        {
            for (int i = 0; i < mFloorModels.Length; i++)
            {
                if (i != 1)
                {
                    mFloorModels[i].gameObject.SetActive(false);
                }
                else
                    mFloorModels[i].gameObject.SetActive(true);
            }
            mModelIndex = 1;
        }
        else if (chance <= 50 )
        {
            if (mFloorModels.Length > 2)
            {
                for (int i = 0; i < mFloorModels.Length; i++)
                {
                    if (i != 2)
                    {
                        mFloorModels[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        mFloorModels[i].gameObject.SetActive(true);
                    }
                }
                mModelIndex = 2;
            }
        }
    }

    public void SetupPlinko(int i_index)
    {
        if (mPlinko == null)
            return;
        int index = i_index % 2;
        if (index == 0)
        {
            mPlinko.SetPipeOne = true;
        }
        else
            mPlinko.SetPipeOne = false;
    }

    public void TurnOnPlink(bool i_value)
    {
        if (mPlinko == null)
            return;
        mPlinko.SetActive(i_value);
    }

    public Window SetUpWindow(int position, Window.WindowState windowState)
    {
        if (position >= mFloorModels[mModelIndex].Windows().Length)
        {
            UnityEngine.Debug.LogError("Tried to set up window in an invald slot.");
            return null;
        }

        if (mFloorModels[mModelIndex] == null || mFloorModels[mModelIndex].Windows()[position] == null)
            return null;

        // Keeps only the chosen model: its windows are switched on and every other model's
        // GameObject is destroyed.
        for (int i = 0; i < mFloorModels.Length; i++)
        {
            if (mModelIndex == i)
            {
                mFloorModels[mModelIndex].Active(true);
            }
            else
                Destroy(mFloorModels[i].gameObject);
        }

        Window[] windows = mFloorModels[mModelIndex].Windows();

        //Activate selected Window
        windows[position].SetupWindow();
        // Registers the window under the same slot index so the group methods below can reach it,
        // and gives it a back-reference to this floor.
        mActiveWindows[position] = windows[position];
        windows[position].mFloor = this;
        return windows[position];
    }

    public Window SetUpStaticWindow(int position, GameObject window, Window.WindowState windowState)
    {
        if (position >= mFloorModels[mModelIndex].Windows().Length)
        {
            UnityEngine.Debug.LogError("Tried to set up window in an invald slot.");
            return null;
        }

        // Spawns a separate window from the given prefab and places it over the chosen model's
        // slot by copying that slot's local position and scale; the prefab must carry a Window
        // component.
        GameObject newWindow = UnityEngine.Object.Instantiate(window);
        newWindow.transform.parent = gameObject.transform;
        
        newWindow.transform.localPosition = mFloorModels[mModelIndex].Windows()[position].transform.localPosition;
        newWindow.transform.localScale = mFloorModels[mModelIndex].Windows()[position].transform.localScale;

        Window windowScript = newWindow.GetComponent<Window>();

        windowScript.StaticWindow(windowState);

        mActiveWindows[position] = windowScript;
        return windowScript;
    }

    /// <summary>
    /// Picks random slots until it finds one that is not empty and not blocked. With no such slot,
    /// no money is shown.
    /// </summary>
    public void ShowMoney()
    {
        // The Exists check guarantees the retry loop has at least one slot to land on; with slots
        // [null, blocked, open], draws repeat until index 2 comes up.
        if(mTips > 0 && System.Array.Exists(mActiveWindows, w => w != null && !w.Blocked()))
        {
            int randomWindow;
            do
            {
                randomWindow = UnityEngine.Random.Range(0, mActiveWindows.Length);
            } while (mActiveWindows[randomWindow] == null || mActiveWindows[randomWindow].Blocked());

            mActiveWindows[randomWindow].ShowMoney(mTips);
        }
        
    }

    public void AddTip(int tips)
    {
        mTips += tips;
    }

    public void DontShowMoney()
    {
        // Needs SetupFloor to have run first; empty slots are skipped.
        for(int i = 0; i < mActiveWindows.Length; i++)
        {
            if (mActiveWindows[i] == null)
                continue;
            mActiveWindows[i].DontShowMoney();
        }
    }

    public void SetEnemyAsPatron()
    {
        for (int i = 0; i < mActiveWindows.Length; i++)
        {
            if (mActiveWindows[i] != null && mActiveWindows[i].IsEnemy)
            {
                mActiveWindows[i].TurnEnemyToPatron();

                // Windows that were closed get the open animation followed by the looping customer
                // light.
                if (mActiveWindows[i].CurrentWindowState == Window.WindowState.Closed)
                {
                    mActiveWindows[i].mAnimation.AnimationName = "window_open_building01";
                    mActiveWindows[i].mAnimation.state.AddAnimation(0, "customerWindow_on",true, 0);
                }
            }
        }
    }

    public void SetEnemyAsEnemy()
    {
        for (int i = 0; i < mActiveWindows.Length; i++)
        {
            if (mActiveWindows[i] != null)
            {
                mActiveWindows[i].EnemyAsEnemy();
            }
        }
    }

    /// <summary>
    /// Opens only the first enemy window in slot order and returns true; returns false when no slot
    /// holds an enemy. A window with an active enemy animation plays enemyWindow_open; otherwise
    /// the building window plays its open animation and then loops customerWindow_on.
    /// </summary>
    public bool SetupEnemies()
    {
        for(int i = 0; i < mActiveWindows.Length; i++)
        {
            if(mActiveWindows[i] != null && mActiveWindows[i].IsEnemy)
            {
                if (mActiveWindows[i].mEnemyAnimation.isActiveAndEnabled)
                    mActiveWindows[i].mEnemyAnimation.AnimationName = "enemyWindow_open";
                else
                {
                    mActiveWindows[i].mAnimation.state.ClearTrack(0);
                    mActiveWindows[i].mAnimation.state.SetAnimation(0, "window_open_building01", false);
                    mActiveWindows[i].mAnimation.state.AddAnimation(0, "customerWindow_on", true, 0);
                }


                // An enemy is placed when the window has nobody yet, so CurrentPerson is set
                // before it is activated.
                if (mActiveWindows[i].CurrentPerson == null)
                {
                    mActiveWindows[i].PlaceEnemy();
                }

                mActiveWindows[i].CurrentPerson.SetActive(true);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first window in slot order that has a balcony, or null.
    /// </summary>
    public Window FindBalcony()
    {
        for (int i = 0; i < mActiveWindows.Length; i++)
            {
                if (mActiveWindows[i] != null && mActiveWindows[i].HasBalcony)
                {
                    return mActiveWindows[i];
                }
            }

        return null;
    }
}
