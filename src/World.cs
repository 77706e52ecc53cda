/*
 * Runs the world-map state: the constructor gathers scene references and registers the state under
 * the hash of "World". Enter places the truck at the saved borough or the path finder's start node
 * and starts either the map tutorial or normal input. Process applies and decays horizontal camera
 * panning, then runs the current mode: ZoomOut frames the selected borough and waits in Touch, a
 * tapped borough goes through GoToNode to ZoomIn, which parents the camera to a zoom anchor, and
 * Follow moves that anchor with the truck. Back and Play set mNextState and mExit, and the next
 * Process calls Exit to unsubscribe and switch.
 */
using UnityEngine.UI;
using UnityEngine;

public class World : StateMachine.AState
{
    /// <summary>
    /// ZoomIn and ZoomOut are one-call steps: ZoomIn always moves on to Follow, and ZoomOut to
    /// Touch unless a pending node sends it to ZoomIn.
    /// </summary>
    private enum Mode
    {
        ZoomOut,
        ZoomIn,
        Touch,
        Follow
    }

    private WorldManager mWorldManager;
    private UserInterfaceManager mUIManager;
    private BoroughManager mBoroughManager;
    private GameObject mWorldMapScene;
    private NavFollower mNavFollower;
    private PathFinder mPathFinder;
    private BoroughDetailsPanel mBoroughDetails;
    private NavigationBar mNavigationBar;

    private BoroughNode mSelectedBorough;
    private LevelNode mSelectedLevel;
    private ShadowedText mTextHint;

    private NavNode mNodeToMoveTo;
    private Transform mTruckTrans;

    private Transform mCameraPosition;
    private Transform mCameraZoomIn;
    private Vector3 mPanLimitMin;
    private Vector3 mPanLimitMax;
    private float mVelocity;
    private Mode mMode;

    /// <summary>
    /// The camera sits this far along the borough's forward axis, i.e. 15 units behind it.
    /// </summary>
    private float mZDistanceFromBorough = -15f;
    private float mBaseVelocity = 2.5f;
    private float mLerpRate = 1f;

    private Vector3 mCameraStartPos;
    private Vector2 mTouchStartPos;
    /// <summary>
    /// Z gap between the path finder and the zoom anchor at construction; FollowTruck keeps the
    /// anchor this z distance from the truck.
    /// </summary>
    private float mCameraZTruckOffset;

    private int mTutorialEvents;

    private bool mTouchStart = false;
    private bool mEnableTouch = false;

    public World(StateMachine i_statemachine, WorldManager i_worldmanager)
    {
        // Must equal what SetState("World") hashes, so the state can be found by name.
        mHash           = "World".GetHashCode();
        mStateMachine   = i_statemachine;
        mWorldManager   = i_worldmanager;
        mUIManager      = mWorldManager.mUIManager;
        mBoroughManager = mWorldManager.mBoroughManager;
        mWorldMapScene  = mWorldManager.mWorldMapScene;
        mNavigationBar  = mUIManager.mNavigationBar;
        mBoroughDetails = mUIManager.mWorldBoroughDetails;
        mBoroughDetails.Initialize();

        mNavFollower    = mWorldManager.mWorldMapNavFollower;
        mPathFinder     = mWorldManager.mWorldMapPathFinder;

        mTextHint       = mUIManager.mWorldTextHint;

        mCameraPosition     = mWorldManager.mWorldMapCameraPosition;
        mCameraZoomIn       = mWorldManager.mWorldMapCameraPositionZoomIn;
        mCameraZTruckOffset = mPathFinder.transform.position.z - mCameraZoomIn.transform.position.z;
        mTruckTrans         = mWorldManager.mWorldMapNavFollower.transform;

        // Only x and z are clamped during panning; the y values are not used.
        mPanLimitMin = new Vector3(-432, 21.36645f, -39);
        mPanLimitMax = new Vector3(-395, 21.36645f, 1.2f);

        // Subscribed once here and not removed in Exit, so a node sent while the map is inactive
        // is still stored and consumed by the next ZoomOut.
        Signal.AddListener<NavNode>("MoveTruckTo", MoveTruckTo);

        mStateMachine.AddState(this);
    }

    override public void Enter()
    {
        // Clears the leave request from the previous visit, since Exit does not reset it.
        mExit = false;
        mNextState = string.Empty;

        // Starts in Touch with panning off; the normal path switches at once to ZoomOut, while the
        // tutorial stays here.
        mMode = Mode.Touch;
        mEnableTouch = false;

        mVelocity = 0;

        mWorldManager.mTruckManager.EquipFromManager();
        mBoroughManager.OnEnter();

        mNavFollower.Reset(false);
        mNavFollower.SetActive(true);

        // With no saved borough the truck starts on the path finder's node; otherwise on the
        // borough's node, turned 90 degrees about y.
        if (mBoroughManager.Borough == null)
        {
            Transform node = mPathFinder.TransfromNode();
            mTruckTrans.position = node.position;
            mTruckTrans.rotation = node.rotation;

        }
        else
        {
            NavNode node = mBoroughManager.Borough.GetComponent<NavNode>();

            mTruckTrans.position = node.transform.position;
            mTruckTrans.rotation = node.transform.rotation;
            mTruckTrans.Rotate(0, 90, 0);
        }

        Camera.main.transform.position = mCameraPosition.position;
        Camera.main.transform.rotation = mCameraPosition.rotation;

        AmbientAudioManager.Instance.Play(AmbientAudioTrackID.AMBIENT_CITY_SFX);

        MusicManager.Instance.StopMusic();

        if (!mWorldManager.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Map1))
        {
            SetTutorial();
        }
        else
        {
            SetNonTutorial();
        }
    }



    override public void Process()
    {
        // Panning steps along the camera's right axis, clamps x and z to the limits and eases
        // toward that point.
        if (mVelocity != 0)
        {
            Vector3 camPosTarget = Camera.main.transform.right;
            camPosTarget = Camera.main.transform.position + (camPosTarget * mVelocity);

            camPosTarget.x = Mathf.Clamp(camPosTarget.x, mPanLimitMin.x, mPanLimitMax.x);
            camPosTarget.z = Mathf.Clamp(camPosTarget.z, mPanLimitMin.z, mPanLimitMax.z);

            

            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, camPosTarget, Time.fixedDeltaTime * mLerpRate);

            // The decay equals mVelocity × (1 − 3.8 × fixedDeltaTime): at 0.02 s a velocity of 10
            // becomes 9.24.
            mVelocity = mVelocity - ((mVelocity - (mVelocity * 0.05f)) * Time.fixedDeltaTime * 4);
        }

        if (mExit == false)
        {
            switch (mMode)
            {
                case Mode.Touch:
                    break;

                case Mode.Follow:
                    FollowTruck();
                    break;

                case Mode.ZoomIn:
                    ZoomIn();
                    break;

                case Mode.ZoomOut:
                    ZoomOut();
                    break;
            }
        }
        else
        {
            // Exit is called from here rather than by the state machine, and it is what calls
            // SetState.
            Exit();
        }
    }

    override public void Exit()
    {
        mBoroughManager.OnExit();
        mNavigationBar.OnExit();
        mTextHint.gameObject.SetActive(false);

        mNavFollower.SetActive(false);

        Signal.RemoveListener<Vector2>("TouchBegin",   OnTouch);
        Signal.RemoveListener<Vector2>("TouchDownAlt", OnTouchMove);
        Signal.RemoveListener<Vector2>("TouchEnd",     OnTouchEnd);

        Signal.RemoveListener("PlayPressed",           PlayLevel);
        Signal.RemoveListener("BackPressed",           BackToTitle);
        Signal.RemoveListener("BackPressed",           RemoveDetails);
        Signal.RemoveListener("BackButtonPressed",     BackToTitle);
        Signal.RemoveListener("BackButtonPressed",     RemoveDetails);
        Signal.RemoveListener("BackButtonPressed",     OnBackTutorial);
        Signal.RemoveListener("ReachedNode",           ReachedNode);

        mBoroughDetails.OnExit();

        // With an empty mNextState no switch happens and this state stays current.
        if (mExit && mNextState != string.Empty)
        {
            mStateMachine.SetState(mNextState);
        }
    }

    // -------------------------------------
    //             Tutorial
    // -------------------------------------
    private void SetTutorial()
    {
        // When mTutorialEvents is 0 the Map1 tutorial waits for a tap or back; otherwise the
        // camera first slides to borough one and ReachedBorough shows Map2.
        if (mTutorialEvents == 0)
        {

            Signal.AddListener<Vector2>("TouchBegin", OnTouchTutorial);
            Signal.AddListener("BackButtonPressed", OnBackTutorial);
            mWorldManager.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Map1);
        }
        else
        {
            mWorldManager.mUIManager.mTutorial.RemoveTutorial();
            Signal.AddListener("MoveToBorough", ReachedBorough);

            // The signal name passed here is the one ReachedBorough listens for.
            ObjectMover.MoveObject(Camera.main.gameObject, ObjectMover.MoveType.Move, new Vector3(mWorldManager.mWorldMapBoroughOnePosition.x, Camera.main.transform.position.y, Camera.main.transform.position.z), 10, "MoveToBorough", 0.05f);
        }
    }

    private void SetNonTutorial()
    {
        mMode = Mode.ZoomOut;
        mUIManager.mNavigationBar.gameObject.SetActive(true);
        mWorldMapScene.SetActive(true);
        mNavigationBar.OnEnter(false);

        Signal.AddListener<Vector2>("TouchBegin", OnTouch);
        Signal.AddListener<Vector2>("TouchDownAlt", OnTouchMove);
        Signal.AddListener<Vector2>("TouchEnd", OnTouchEnd);

        // Removing first keeps PlayLevel from being added on top of an earlier registration, such
        // as the one OnTouchTutorial makes.
        Signal.RemoveListener("PlayPressed", PlayLevel);
        Signal.AddListener("PlayPressed", PlayLevel);

        SetBackToTitle();
    }

    private void ReachedBorough()
    {
        Signal.RemoveListener("MoveToBorough", ReachedBorough);
        mWorldManager.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Map2);
        Signal.AddListener<Vector2>("TouchBegin",      OnTouchTutorial);
        Signal.AddListener("BackButtonPressed", OnBackTutorial);
    }

    /// <summary>
    /// Back goes either to the title or to closing the borough details, never both, so each swap
    /// removes the other pair first. A back key reaches RemoveDetails twice (directly and through the
    /// navigation bar), so the title pair is removed too before it is added.
    /// </summary>
    private void SetBackToTitle()
    {
        Signal.RemoveListener("BackPressed", RemoveDetails);
        Signal.RemoveListener("BackButtonPressed", RemoveDetails);
        Signal.RemoveListener("BackPressed", BackToTitle);
        Signal.RemoveListener("BackButtonPressed", BackToTitle);
        Signal.AddListener("BackPressed", BackToTitle);
        Signal.AddListener("BackButtonPressed", BackToTitle);
    }

    /// <summary>
    /// Used once a borough is open, so back closes its details instead of leaving the map;
    /// RemoveDetails later swaps back.
    /// </summary>
    private void SetBackToRemoveDetails()
    {
        Signal.RemoveListener("BackPressed", BackToTitle);
        Signal.RemoveListener("BackButtonPressed", BackToTitle);
        Signal.AddListener("BackPressed", RemoveDetails);
        Signal.AddListener("BackButtonPressed", RemoveDetails);
    }


    // -------------------------------------
    //                 Modes
    // -------------------------------------
    private void ZoomIn()
    {
        // Snaps the camera to the zoom anchor lined up on the truck's x and parents it there, so
        // moving the anchor in FollowTruck moves the camera.
        mTextHint.gameObject.SetActive(false);

        var truckPos  = mTruckTrans.position;
        var camPos    = mCameraZoomIn.position;
        camPos.x      = truckPos.x;
        mCameraZoomIn.position = camPos;

        Camera.main.transform.position = mCameraZoomIn.position;
        Camera.main.transform.rotation = mCameraZoomIn.rotation;
        Camera.main.transform.SetParent(mCameraZoomIn);

        mMode = Mode.Follow;
    }

    private void FollowTruck()
    {
        var truckPos  = mTruckTrans.position;
        var camPos    = mCameraZoomIn.position;
        camPos.x      = truckPos.x;
        camPos.z      = truckPos.z - mCameraZTruckOffset;
        mCameraZoomIn.position = camPos;
    }

    private void ZoomOut()
    {
        // A node stored by MoveTruckTo wins: GoToNode sets ZoomIn, so this call does not reframe
        // the camera.
        if (mNodeToMoveTo != null)
        {
            GoToNode(mNodeToMoveTo.GetComponent<BoroughNode>());
            mNodeToMoveTo = null;
            return;
        }

        mTextHint.gameObject.SetActive(true);
        mEnableTouch = false;

        BoroughNode borough = mBoroughManager.Borough;
        // With nothing selected the first borough is chosen and set as the truck's target.
        if (borough == null)
        {
            borough = mBoroughManager.BoroughByIndex(0);
            mBoroughManager.Borough = borough;
            mNavFollower.SetTarget(borough.GetComponent<NavNode>());
        }
           
        mEnableTouch = true;

        mUIManager.mWorldTextHint.gameObject.SetActive(true);

        // Keeps the anchor's y and rotation; for a borough at x −410, z −20 facing +z the camera
        // goes to x −410, z −35.
        Vector3 newPos = mCameraPosition.position;
        newPos.x = borough.transform.position.x;
        newPos.z = borough.transform.position.z;

        Vector3 rotateOffset = borough.transform.forward * mZDistanceFromBorough;
        newPos = newPos + rotateOffset;

        mCameraPosition.position = newPos;

        mVelocity = 0;
        Camera.main.transform.position = mCameraPosition.position;
        Camera.main.transform.rotation = mCameraPosition.rotation;

        // Moves the camera off the zoom anchor it was parented to in ZoomIn.
        Camera.main.transform.SetParent(mWorldManager.mGameFlowStateMachine.transform);

        mBoroughManager.Touch = true;
        mMode = Mode.Touch;
    }


    // -------------------------------------
    //              Input Events
    // -------------------------------------
    private void OnBackTutorial()
    {
        // Back during the tutorial acts like a tap.
        OnTouchTutorial(Vector2.zero);
    }

    private void OnTouchTutorial(Vector2 i_pos)
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        Signal.RemoveListener("BackButtonPressed", OnBackTutorial);
        Signal.RemoveListener<Vector2>("TouchBegin",   OnTouchTutorial);

        Signal.RemoveListener("PlayPressed",    PlayLevel);
        Signal.AddListener("PlayPressed",       PlayLevel);

        Signal.AddListener("ReachedNode", ReachedNode);
        SetBackToTitle();

        // The tutorial flag skips the details panel; ReachedNode opens it when the truck arrives.
        GoToNode(WorldManager.Instance.mWorldMapPathFinder.GetFirstBorough(), true);
    }

    private void ReachedNode()
    {
        Signal.RemoveListener("ReachedNode", ReachedNode);
        mBoroughDetails.OnEnter();
    }

    private void OnTouch(Vector2 i_pos)
    {
        if (mEnableTouch)
        {
            mCameraStartPos = Camera.main.transform.position;
            mTouchStartPos  = i_pos;
            mTouchStart     = true;
            mVelocity       = 0;
        }

        // Borough picking does not depend on mEnableTouch.
        if (mBoroughManager.Touch)
        {
            CheckIfNodeIsClicked(i_pos);
        }
    }

    private void OnTouchMove(Vector2 i_pos)
    {
        if (mEnableTouch && mTouchStart)
        {
            // Measured from the previous move, since the start point is moved each time: x 300
            // then 280 gives diff 20 and velocity 50.
            float diff = mTouchStartPos.x - i_pos.x;
            mTouchStartPos = i_pos;

            if (diff == 0)
            {
                return;
            }

            mVelocity = mBaseVelocity * diff;
        }
    }

    private void OnTouchEnd(Vector2 i_pos)
    {
        if (mEnableTouch && mTouchStart)
        {
            mTouchStart = false;
        }
    }

    private void CheckIfNodeIsClicked(Vector2 i_touch)
    {
        Ray ray = Camera.main.ScreenPointToRay(i_touch);
        RaycastHit[] hits = Physics.RaycastAll(ray);

        if (hits != null)
        {
            // The first hit carrying a BoroughNode is taken; hits without one give null, which
            // GoToNode rejects.
            for (int i = 0; i < hits.Length; i++)
            {
                BoroughNode borough = hits[i].transform.GetComponent<BoroughNode>();

                if (GoToNode(borough))
                {
                    SetBackToRemoveDetails();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Selects the borough, routes the truck there and switches to ZoomIn with touch input off;
    /// returns false only for null.
    /// </summary>
    private bool GoToNode(BoroughNode borough, bool i_tutorial = false)
    {
        if (borough != null)
        {
            AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
            borough.OnClick();
            mBoroughManager.Borough = borough;

            NavNode endNode = borough.GetComponent<NavNode>();
            
            mPathFinder.ClickedNode(endNode);
            mPathFinder.FindPath(endNode);

            mMode = Mode.ZoomIn;
            mBoroughManager.Touch = false;
            mEnableTouch = false;

            if (!i_tutorial)
            {
                mBoroughDetails.OnEnter();
            }
            return true;
        }
        return false;
    }

    private void MoveTruckTo(NavNode node)
    {
        mNodeToMoveTo = node;
    }

    private void BackToTitle()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        mNextState = "Title";
        // The next Process call sees mExit and runs Exit, which switches to the state named here.
        mExit = true;
        mEnableTouch = true;
    }

    private void RemoveDetails()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        // Reopens borough picking and panning and returns the camera through ZoomOut.
        mBoroughManager.Touch = true;
        mBoroughDetails.OnExit();
        mEnableTouch = true;
        mMode = Mode.ZoomOut;
        SetBackToTitle();
    }

    private void PlayLevel()
    {
        // Saves the selected borough before the switch to GamePlay.
        mBoroughManager.SaveBorough();
        mNextState = "GamePlay";
        mExit = true;
        mEnableTouch = true;
    }
}
