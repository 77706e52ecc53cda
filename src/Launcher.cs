/*
 * Turns touch signals into pizza launches by passing each touch to the current ILauncherTech
 * strategy, which is picked from a table indexed by LauncherAugment. The strategies call back into
 * the public helpers here. UpdateArcAngle and SetRotations turn finger positions into pitch and
 * yaw, CreateBallisticArcAimAssist previews the path and sets a sideways correction, and
 * FireProjectile applies it. While the secondary ink launcher has shots, it gets first claim on
 * each touch start. Update reverts timed augments, and FixedUpdate eases the octopus and aiming
 * frame toward their target yaws and keeps the camera behind the octopus. Start must run first
 * because it builds the tables and the aiming frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Launcher : MonoBehaviour
{
    /// <summary>
    /// Launch speed applied by FireProjectile; MachineGun also passes it as the power for the arc
    /// preview, so the preview uses the same speed as the shot.
    /// </summary>
    public static float PIZZAFORCE = 25f;

    /// <summary>
    /// Each value indexes mSecondaryFireModes and Count sizes that array; Count is also sent with
    /// false on the "SecondaryFire" signal when ink is cleared or runs out.
    /// </summary>
    public enum SecondaryFire
    {
        Squid = 0,
        RainbowTrout,
        Chicken,
        Count
    };

    /// <summary>
    /// Each value indexes mLauncherTech and Count sizes it, so a new augment needs both a value
    /// before Count and a table entry in Start.
    /// </summary>
    public enum LauncherAugment
    {
        BaseLauncher,
        MachineGun,
        RPP,
        UltraMagnetic,
        FreeDessert,
        Pizzaplier,
        PizzaBomb,
        Count
    }
    public Animator mOctopieAnimation;


    #region External
    public Octopus mOctopus;

    public GameObject mOctopusRet;
    public GameObject mAimerRet;

    public Pizza mPizza;
    public GameObject mHoldPizzaPrefab;

    public GameObject mAimer;
    public GameObject mCameraPositionObject;
    public GameObject mTapAimerPrefab;
    public GameObject mRPPTargetPrefab;

    public LineRenderer mLineRenderer;
    public LineRendererEffects mLineRendererEffects;

    public Transform mFireFromJoint;
    Transform mOctopusTransform;

    /// <summary>
    /// Largest gap between the arc's floor hit and an open window's collider bounds at which aim
    /// assist bends the shot; SetActive overwrites it from the UnlockManager.
    /// </summary>
    public float mDistanceToWindow;

    public bool mShowReticle;

    public GameObject mBlackInk;
    public GameObject mRainbowInk;
    public GameObject mChickenEgg;
    public SpriteRenderer mInkAmmoActive;
    #endregion

    #region Private
    GameObject mBallistics;
    GameObject mReticleObject;
    GameObject mHoldPizza;

    GameplayCamera mCameraController;

    Transform mFireLocation;

    /// <summary>
    /// Per-sample (forward, up) offsets from BallisticArc, rebuilt on each
    /// CreateBallisticArcAimAssist call.
    /// </summary>
    List<Vector2> mArcV2;
    /// <summary>
    /// World-space arc points handed to the line renderer, starting with the launch origin.
    /// </summary>
    List<Vector3> mArcV3;

    ILauncherTech[] mLauncherTech;
    ILauncherTech mCurrentLauncher;
    /// <summary>
    /// Kept beside mCurrentLauncher so Update and FireProjectile can branch on the augment without
    /// inspecting the strategy object.
    /// </summary>
    LauncherAugment mCurrentLauncherType = LauncherAugment.BaseLauncher;
    
    /// <summary>
    /// Caps the arc samples; each step advances 3×fixedDeltaTime, so with a 0.02 s fixed step the
    /// preview spans at most 50 × 0.06 = 3 s of flight.
    /// </summary>
    static int MAXLINEPOINTS = 50;

    /// <summary>
    /// Target yaw in degrees for the aiming frame; UpdateRotations eases toward it rather than
    /// snapping.
    /// </summary>
    float mBallisticRotation;

    /// <summary>
    /// Target yaw in degrees for the octopus body, kept within ±5 by SetRotations.
    /// </summary>
    float mOctopusRotation;
    [SerializeField]
    float mDeltaMovement;

    [SerializeField]
    float mPizzaSizeModifer;

    [SerializeField]
    float mSlingShotRotationRate;

    [SerializeField]
    float mBallisticRotationRate;

    [SerializeField]
    float mNormalDist;

    [SerializeField]
    float mPulledDist;

    /// <summary>
    /// Camera distance behind the octopus; strategies switch it between the normal and pulled
    /// values through CameraDistance.
    /// </summary>
    float mCurrentDist;

    public float mMaxPower = 3000;

    public float mXDistanceModifier = .0001f;

    public float mYDistanceModifier = 4f;

    float mArcAngle;
    float mCurve;
    float mTouchModifier;
    float mHoldPower;

    public float mMachineGunFireRateDelay = .2f;
    public float mPowerUpDuration = 10f;
    /// <summary>
    /// Absolute Time.time at which a non-base augment expires; it is only read while the current
    /// type is not BaseLauncher.
    /// </summary>
    float mPowerUpEnds;

    bool mLaunchSelf;
    bool mActive;
    bool mTouchStart;
    #endregion

    #region SecondaryFire
    InkLauncher mInkLauncher;
    public float mYModifier = 1.3f;
    InkLauncher[] mSecondaryFireModes;
    /// <summary>
    /// Remaining ink shots; TouchStart decrements it and drops the ink launcher once it goes below
    /// 1.
    /// </summary>
    int mSecondaryFireShots;
    #endregion

    private string mAudioPullbackKey = "PullBack";
    private string mAudioReleaseKey = "Release";

    #region Accessors
    public GameObject ReticleObject
    {
        get { return mReticleObject; }
        set { mReticleObject = value; }
    }

    public GameObject HoldPizza
    {
        get { return mHoldPizza; }
    }

    public Transform FireLocation
    {
        get
        {
            return mFireLocation;
        }
    }

    public LauncherAugment Type
    {
        get { return mCurrentLauncherType; }
    }
    public float HoldPower
    {
        get { return mHoldPower; }
        set { mHoldPower = value; }
    }

    public float PizzaSizeModifier
    {
        get { return mPizzaSizeModifer; }
        set { mPizzaSizeModifer = value; }
    }

    public float DeltaMovement
    {
        get { return mDeltaMovement; }
    }

    public bool LaunchSelf
    {
        get { return mLaunchSelf; }
    }

    public float CameraDistance
    {
        set { mCurrentDist = value; }
    }

    public float NormalCamDistance
    {
        get { return mNormalDist; }
    }

    public float PulledCamDistance
    {
        get { return mPulledDist; }
    }

    public float TouchModifier
    {
        get { return mTouchModifier; }
        set { mTouchModifier = value; }
    }

    public float ArcAngle
    {
        get { return mArcAngle; }
        set { mArcAngle = value; }
    }

    public float OctopusAngle
    {
        set { mOctopusRotation = value; }
    }

    public float BallisticRotationAngle
    {
        set { mBallisticRotation = value; }
    }

    public float AimAssist
    {
        set { mDistanceToWindow = value; }
    }

    public InkLauncher InkLauncher
    {
        get { return mInkLauncher; }
        set { mInkLauncher = value; }
    }

    public bool Active { get { return mActive; } }

    #endregion
    // Use this for initialization
    public void Start()
    {
        // Listeners are registered here and never removed.
        Signal.AddListener<Vector2>("TouchBegin", TouchStart);
        Signal.AddListener<Vector2>("TouchEnd", TouchEnd);
        Signal.AddListener<Vector2>("TouchDownAlt", TouchContinue);
        Signal.AddListener("LaunchSelf", SetLaunchSelf);
        mCameraController = Camera.main.GetComponent<GameplayCamera>();

        mOctopusTransform = WorldManager.Instance.mGameplayOctopus.transform;


        // Each entry is stored at its enum slot, so SetLauncher can index directly with the
        // augment value.
        mLauncherTech = new ILauncherTech[(int)LauncherAugment.Count];

        mLauncherTech[(int)LauncherAugment.BaseLauncher] = new BaseLauncher();
        mLauncherTech[(int)LauncherAugment.MachineGun] = new MachineGun();
        mLauncherTech[(int)LauncherAugment.RPP] = new RPP();
        mLauncherTech[(int)LauncherAugment.UltraMagnetic] = new UltraMagnetic();
        mLauncherTech[(int)LauncherAugment.FreeDessert] = new FreeDessert();
        mLauncherTech[(int)LauncherAugment.Pizzaplier] = new Pizzaplier();
        mLauncherTech[(int)LauncherAugment.PizzaBomb] = new PizzaBomb();

        mSecondaryFireModes = new InkLauncher[(int)SecondaryFire.Count];
        // Each mode wraps its own projectile object, so switching modes only swaps which
        // InkLauncher handles touch hits.
        mSecondaryFireModes[(int)SecondaryFire.Squid] = new InkLauncher(mBlackInk);
        mSecondaryFireModes[(int)SecondaryFire.RainbowTrout] = new InkLauncher(mRainbowInk);
        mSecondaryFireModes[(int)SecondaryFire.Chicken] = new InkLauncher(mChickenEgg);

        mCurrentLauncher = mLauncherTech[(int)LauncherAugment.BaseLauncher];

        // The camera starts at the normal (not pulled) distance until a strategy's touch changes
        // it.
        mCurrentDist = mNormalDist;

        mFireLocation = WorldManager.Instance.mGameplayFireLocation;

        mLineRenderer.sortingOrder = 2;
        mLineRenderer.SetWidth(0.2f, 0.2f);

        // An empty child object that serves as the aiming frame: its forward and up axes give the
        // launch directions in FireProjectile and the arc preview.
        mBallistics = new GameObject();
        mBallistics.name = "Ballistics";
        mBallistics.transform.parent = transform;

        mArcV2 = new List<Vector2>();
        mArcV3 = new List<Vector3>();
        // Created hidden once so strategies can show and reuse it instead of instantiating per
        // shot.
        mHoldPizza = GameObject.Instantiate(mHoldPizzaPrefab);
        mHoldPizza.SetActive(false);

        mAimerRet.GetComponentInChildren<Renderer>().sortingOrder = 3;
    }

    public void SetActive(bool setActive)
    {
        mActive = setActive;
        SetUpLauncher();

        // Returns the octopus animation to Idle and fires the release trigger so that any
        // pull-back pose left from the previous state is cleared.
        if (mOctopieAnimation.GetCurrentAnimatorStateInfo(0).IsName("PullBack") || mOctopieAnimation.GetCurrentAnimatorStateInfo(0).IsName("PullBackIdle") || mOctopieAnimation.isInitialized)
        {
            mOctopieAnimation.Play("Idle", 0);
        }

        if (mOctopieAnimation.isActiveAndEnabled)
        {
            mOctopieAnimation.SetTrigger("Fire");
            mOctopieAnimation.ResetTrigger("PullBack");
        }
        // Deactivating ends the current strategy without a launch, so a half-pulled shot is not
        // carried over into the next activation.
        if (mActive)
        {
            mLineRendererEffects.SwapTextures(WorldManager.Instance.UnlockManager.LineType);
            mDistanceToWindow = WorldManager.Instance.UnlockManager.AimAssistModifier;
        }
        else 
        { 
            mCurrentLauncher.EndWithoutLaunch();
        }
    }

    public void Reset()
    {
        // SetLauncher runs next and ends and exits whatever strategy was active, so a power-up cut
        // short here still cleans up its own state.
        SetUpLauncher();
        mLaunchSelf = false;
        Destroy(WorldManager.Instance.mGameplayOctopus.gameObject.GetComponent<Rigidbody>());
        SetLauncher(LauncherAugment.BaseLauncher);
    }

    public void SetSecondaryFire(Launcher.SecondaryFire fireMode, int Ammo)
    {
        // The count is broadcast before the mode is swapped; fireMode must be below Count or the
        // lookup throws.
        mSecondaryFireShots = Ammo;
        Signal.Send<int>("UpdateInk", mSecondaryFireShots);
        mInkLauncher = mSecondaryFireModes[(int)fireMode];
    }

    public void ClearSecondaryFire()
    {
        // Resets to the same state TouchStart leaves when ink runs out, with the ammo indicator
        // hidden too.
        mSecondaryFireShots = 0;
        mInkLauncher = null;
        Signal.Send<Launcher.SecondaryFire, bool>("SecondaryFire", Launcher.SecondaryFire.Count, false);
        Signal.Send<int>("UpdateInk", mSecondaryFireShots);
        mInkAmmoActive.gameObject.SetActive(false);
    }

    #region PublicFunctions
    public void SetLauncher(LauncherAugment augment)
    {
        mCurrentLauncherType = augment;


        // Only augments get an expiry; choosing the same augment again restarts its timer.
        if (augment != LauncherAugment.BaseLauncher)
        {
            mPowerUpEnds = Time.time + mPowerUpDuration;
        }

        mCurrentLauncher.EndWithoutLaunch();
        mCurrentLauncher.Exit();
        // The new strategy is stored before Enter runs, so an Enter that calls SetLauncher again
        // (as PizzaBomb's does) ends and exits itself rather than the previous strategy.
        mCurrentLauncher = mLauncherTech[(int)augment];
        mCurrentLauncher.Enter();
    }

    public void Update()
    {
        if (mCurrentLauncherType != LauncherAugment.BaseLauncher)
        {
            // Example: an augment picked at Time.time 12 with a 10 s duration reverts on the first
            // frame after 22 s, before that frame's strategy Update.
            if (mPowerUpEnds < Time.time)
            {
                SetLauncher(LauncherAugment.BaseLauncher);
            }
        }
        mCurrentLauncher.Update();
    }

    public void FixedUpdate()
    {
        // Runs in the physics step so the yaw easing uses Time.fixedDeltaTime consistently.
        UpdateRotations();
        UpdateCamera();
    }

    public void UpdateCamera()
    {
        // Aims at a point 12 units above the octopus origin rather than at its pivot.
        mCameraController.LookAtLocation(mOctopusTransform.position + new Vector3(0, 12, 0));

        SetCameraDistance();
    }

    public void AimAtLocation(Vector3 i_target)
    {
        Vector3 origin = mBallistics.transform.position;
        origin.y = 0;
        i_target.y = 0;
        mBallistics.transform.rotation = Quaternion.LookRotation(i_target - origin);

        // UpdateRotations treats mBallisticRotation as a yaw angle in degrees.
        mBallisticRotation = mBallistics.transform.rotation.eulerAngles.y;
    }

    public void SetRotations(float i_posX)
    {
        float halfWidth = Screen.width * .5f;
        // Maps the finger's X to a value from +10 at the left edge to −10 at the right edge.
        // Example: width 1000 and x 750 give (250/500)×−10 = −5, so the aiming frame targets −30°
        // and the octopus targets −5°. At x 1000, the frame targets −60° while the octopus is
        // clamped to −5°.
        float percentVal = (i_posX - halfWidth) / halfWidth * -10f;

        mBallisticRotation = percentVal * 6;
        percentVal = Mathf.Clamp(percentVal, -5, 5);
        mOctopusRotation = percentVal;
    }

    public void SetCameraDistance()
    {
        // Places the camera mCurrentDist units behind the octopus along its facing, keeping the
        // camera's current height so only horizontal position changes.
        Vector3 desiredLocation = mOctopusTransform.position + mOctopusTransform.forward * -mCurrentDist;
        desiredLocation.y = Camera.main.transform.position.y;
        mCameraController.DesiredLocation(desiredLocation);
    }


    #endregion
    void UpdateRotations()
    {
        // Lerp by fixedDeltaTime × rate covers a fixed fraction of the remaining angle per step;
        // for example, rate 5 at 0.02 s closes 10% of the gap each step.
        mOctopusTransform.rotation = Quaternion.Lerp(mOctopusTransform.rotation, Quaternion.Euler(0, mOctopusRotation, 0), Time.fixedDeltaTime * mSlingShotRotationRate);

        mBallistics.transform.rotation = Quaternion.Lerp(mBallistics.transform.rotation, Quaternion.Euler(0, mBallisticRotation, 0), Time.fixedDeltaTime * mBallisticRotationRate);

    }

    public void CleanBallistics()
    {
        mLineRenderer.SetVertexCount(0);

        // During a launch-self the aiming frame is left where it is; otherwise it snaps back to
        // the fire location and the octopus target yaw returns to 0.
        if (!mLaunchSelf)
        {
            OctopusAngle = 0;
            mBallistics.transform.position = mFireLocation.transform.position;
            mBallistics.transform.rotation = mFireLocation.transform.rotation;
        }
    }

    public void UpdateArcAngle(Vector2 i_start, Vector2 i_pos)
    {
        Vector2 dist = i_start - i_pos;
        // A downward drag (smaller screen Y) raises the angle. Example: height 1000, start y 250,
        // finger y 50 and TouchModifier 2 give 200 × 2 × 90 / 1000 = 36°; the result is clamped to
        // −40..50.
        mArcAngle = (dist.y * mTouchModifier) * 90f / Screen.height;
        mArcAngle = Mathf.Clamp(mArcAngle, -40, 50);
    }

    /// <summary>
    /// VelocityChange ignores mass, so every pizza leaves at PIZZAFORCE along the arc plus a
    /// sideways mCurve (a world X gap) from the last aim-assist pass.
    /// </summary>
    public void FireProjectile(GameObject i_object)
    {
        Rigidbody rb = i_object.GetComponent<Rigidbody>();
        // The arc angle splits PIZZAFORCE between the frame's up and forward axes; at 30° that is
        // 12.5 up and about 21.65 forward.
        Vector3 verticalForce = PIZZAFORCE * Mathf.Sin(mArcAngle * Mathf.PI / 180) * mBallistics.transform.up;
        Vector3 forwardForce = PIZZAFORCE * Mathf.Cos(mArcAngle * Mathf.PI / 180) * mBallistics.transform.forward;
        // Uses world X, not the frame's right axis, because mCurve was measured as a world X
        // difference.
        Vector3 horizontalForce = mCurve * Vector3.right;

        rb.AddForce(verticalForce + forwardForce + horizontalForce, ForceMode.VelocityChange);

        // Only the machine gun uses its own fire sound; every other augment plays the shared
        // release effect.
        switch (mCurrentLauncherType)
        {
            case LauncherAugment.BaseLauncher:
                {
                    AudioManager.Instance.PlayEffect(0, mAudioReleaseKey);
                    break;
                }
            case LauncherAugment.MachineGun:
                {
                    AudioManager.Instance.PlayAudio(AudioManager.Instance.mMachineGunFire);
                    break;
                }
            default:
                {
                    AudioManager.Instance.PlayEffect(0, mAudioReleaseKey);
                    break;
                }
        }
    }

    /// <summary>
    /// Samples the arc in steps of 3×fixedDeltaTime until a segment crosses a Floor or
    /// MAXLINEPOINTS is reached. A hit near an open window sets mCurve to the X gap; otherwise
    /// mCurve is 0.
    /// </summary>
    public void CreateBallisticArcAimAssist(Transform i_origin, float i_power)
    {
        mArcV2.Clear();
        mArcV3.Clear();
        mCurve = 0f;

        float time = 0.0f;

        // Only the position is reset; the frame keeps its current rotation, so the preview follows
        // the yaw set by UpdateRotations or AimAtLocation.
        mBallistics.transform.position = i_origin.transform.position;
        Floor floorHit = null;
        Vector3 end = Vector3.zero;

        Vector3 startPoint = mBallistics.transform.position;
        // The start point is stored at index 0, so mArcV3 runs one ahead of mArcV2 and is drawn
        // whole.
        mArcV3.Add(startPoint);
        bool hitObject = false;

        for (int i = 0; !hitObject && i < MAXLINEPOINTS; i++)
        {
            // mArcV2[i] pairs with mArcV3[i + 1]; the first sample is at time 0, so its segment
            // has zero length.
            mArcV2.Add(BallisticArc(time, i_power, mArcAngle));

            Vector3 forward = mBallistics.transform.forward * mArcV2[i].x;
            forward += mBallistics.transform.up * mArcV2[i].y;

            Vector3 endPoint = new Vector3(mBallistics.transform.position.x + forward.x,
                                           mBallistics.transform.position.y + forward.y,
                                           mBallistics.transform.position.z + forward.z);

            mArcV3.Add(endPoint);
            // Each segment runs from the previous sample to this one, so a floor is found within
            // one step of where the arc crosses it.
            if (!hitObject && SegmemntRayCast(startPoint, endPoint, ref floorHit, ref end))
            {
                hitObject = true;

                Vector3 windowPosition = Vector3.zero;

                if (DistanceToWindows(floorHit, end, ref windowPosition))
                {
                    // The gap is measured from the sample point, which lies just past the floor,
                    // not from the exact hit point in end.
                    mCurve = windowPosition.x - endPoint.x;
                }
            }

            startPoint = endPoint;
            time += Time.fixedDeltaTime * 3;
        }

        // With no hit, any reticle is removed. With a hit, the reticle is created once and moved
        // 0.5 toward −Z of the hit. When mShowReticle is off, an existing reticle is left in
        // place.
        if (!hitObject)
        {
            if (mReticleObject != null)
            {
                Destroy(mReticleObject);
            }
        }
        else if (mShowReticle)
        {
            if (mReticleObject == null)
            {
                mReticleObject = GameObject.Instantiate(mAimerRet);
            }

            Vector3 pos = end;
            pos.z -= .5f;
            mReticleObject.transform.position = pos;
        }

        // Every sample is drawn, including the one beyond the floor where the loop stopped.
        mLineRenderer.SetVertexCount(mArcV3.Count);
        for (int i = 0; i < mArcV3.Count; i++)
        {
            mLineRenderer.SetPosition(i, mArcV3[i]);
        }
    }

    public Vector2 BallisticArc(float i_time, float i_power, float i_angle)
    {
        float trueAngle = i_angle * Mathf.PI / 180;
        // x = p·t·cosθ and y = p·t·sinθ − ½gt². Example: p 25, θ 30°, t 1 s, g 9.81 give x ≈ 21.65
        // and y ≈ 12.5 − 4.905 ≈ 7.6.
        float resultX = i_power * i_time * Mathf.Cos(trueAngle);
        float resultY = i_power * i_time * Mathf.Sin(trueAngle) - .5f * Physics.gravity.magnitude * i_time * i_time;

        return new Vector2(resultX, resultY);
    }

    bool DistanceToWindows(Floor i_floor, Vector3 i_hitpoint, ref Vector3 o_position)
    {
        // Returns the first open window in ActiveWindows order that is within range, not the
        // nearest one; null entries and windows with no BoxCollider are skipped.
        Window[] windows = i_floor.ActiveWindows;
        //Go through all the active windows on the floor 
        for (int i = 0; i < windows.Length; i++)
        {
            if (windows[i] != null)
            {
                if (windows[i].CurrentWindowState == Window.WindowState.Open)
                {
                    //Grab the collider
                    BoxCollider collider = windows[i].mWindowOpen.GetComponent<BoxCollider>();

                    if (collider == null)
                        continue;

                    //Check closest point to collider
                    Vector3 closestPointOnColldier = collider.ClosestPointOnBounds(i_hitpoint);

                    //check distance from point around collider
                    float distance = Vector3.Distance(i_hitpoint, closestPointOnColldier);
                    //if within distance
                    if (distance < mDistanceToWindow)
                    {
                        o_position = windows[i].transform.position;
                        //distance to window it is
                        return true;
                    }
                }
            }
        }

        //no collision with window
        return false;
    }

    bool SegmemntRayCast(Vector3 i_start, Vector3 i_end, ref Floor o_floor, ref Vector3 o_hitpoint)
    {
        Vector3 dist = i_end - i_start;
        Ray ray = new Ray(i_start, dist);
        // RaycastAll returns hits in no guaranteed order, so the Floor chosen is the first one in
        // the array, not necessarily the nearest.
        RaycastHit[] hits = Physics.RaycastAll(ray, Vector3.Distance(i_start, i_end));

        for (int i = 0; i < hits.Length; i++)
        {
            Floor floor = hits[i].collider.GetComponent<Floor>();
            if (floor != null)
            {
                o_hitpoint = hits[i].point;
                o_floor = floor;

                return true;
            }
        }

        return false;
    }

    public GameObject CreatePizza(Vector3 i_location)
    {
        GameObject pizza = Instantiate(mPizza).gameObject;
        pizza.transform.position = i_location;
        return pizza;
    }

    public GameObject CreateTapAimer(Vector3 i_location)
    {
        GameObject tapAimer = Instantiate(mTapAimerPrefab);
        tapAimer.transform.position = i_location;
        return tapAimer;
    }

    public GameObject CreateTargetIcon(Vector3 i_location)
    {
        GameObject Target = Instantiate(mRPPTargetPrefab);
        Target.transform.position = i_location;
        return Target;
    }

    public Vector3 GetClosestHitPoint(RaycastHit[] i_hits)
    {
        // Skips EnemyCollider hits and keeps the hit nearest the main camera; with no eligible
        // hit, the result is Vector3.zero.
        float closestHit = float.MaxValue;
        Vector3 hitLocation = Vector3.zero;

        //sort through the hits
        for (int i = 0; i < i_hits.Length; i++)
        {
            if (i_hits[i].collider.tag == "EnemyCollider")
            {
                continue;
            }

            float tempDis = Vector3.Distance(Camera.main.transform.position, i_hits[i].point);
            if (tempDis < closestHit)
            {
                closestHit = tempDis;
                hitLocation = i_hits[i].point;
            }
        }

        return hitLocation;
    }

    public Vector3 GetWindowPosition(Vector3 i_input, Floor i_floor)
    {
        Vector3 windowPosition = Vector3.zero;
        Window[] windows = i_floor.ActiveWindows;
        // Splits the screen width into one band per active window. Band i maps to Windows[Length −
        // 1 − i], so the left band picks the last window. Example: 4 windows on a 1000-wide screen
        // with x 300 match the second band (below 500) and return Windows[2].
        float percent = 1f / windows.Length;
        float counter = percent;
        for (int i = 0; i < windows.Length; i++)
        {
            if (i_input.x < Screen.width * counter)
            {
                Window window = i_floor.Windows[windows.Length - 1 - i];

                // A null window skips the usual increment; the next pass then reaches a larger
                // counter, so the touch falls through to the next lower-indexed window.
                if (window == null)
                {
                    counter += percent;
                    continue;
                }

                windowPosition = window.transform.position;
                break;
            }
            counter += percent;
        }

        // When no band yields a window, the counter ends above 1 and Windows[0] is used. Windows
        // must hold at least ActiveWindows.Length entries.
        if (counter > 1)
        {
            windowPosition = i_floor.Windows[0].transform.position;
        }

        return windowPosition;
    }

    public Vector3 GetBestWindowPosition(Vector3 i_hitlocation, GameObject[] i_windows)
    {
        Vector3 windowLocation = Vector3.zero;
        float distance = float.MaxValue;
        // Nearest window by straight-line distance; an empty array gives Vector3.zero.
        for (int i = 0; i < i_windows.Length; i++)
        {
            float tempDis = Vector3.Distance(i_hitlocation, i_windows[i].transform.position);
            if (tempDis < distance)
            {
                distance = tempDis;
                windowLocation = i_windows[i].transform.position;
            }

        }

        return windowLocation;
    }

    /// <summary>
    /// o_index lets the caller read the same RaycastHit whose collider carries the Floor, taking
    /// the first one in array order.
    /// </summary>
    public bool FindFloorCollider(RaycastHit[] i_hits, ref Floor o_floor, ref int o_index)
    {
        for (int i = 0; i < i_hits.Length; i++)
        {
            Floor returnFloor = i_hits[i].collider.GetComponent<Floor>();
            if (returnFloor != null)
            {
                o_floor = returnFloor;
                o_index = i;
                return true;
            }
        }

        return false;
    }

    //----------------------------------
    //Touches
    //----------------------------------
    void TouchStart(Vector2 position)
    {
        if (mActive)
        {

            // An ink hit uses up this touch: it spends a shot, cancels any primary pull-back and
            // returns, so the current strategy never gets TouchDown.
            if (mInkLauncher != null && mInkLauncher.CheckForInkHit(position))
            {
                AudioManager.Instance.PlayAudio(AudioManager.Instance.mInkFire);
                OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpInkLauncher, 0f);
                mSecondaryFireShots--;
                Signal.Send<int>("UpdateInk", mSecondaryFireShots);
                // At zero shots, the ink launcher is dropped and listeners are told with the
                // Count/false pair, matching ClearSecondaryFire.
                if (mSecondaryFireShots < 1)
                {
                    mInkAmmoActive.gameObject.SetActive(false);
                    mInkLauncher = null;
                    Signal.Send<Launcher.SecondaryFire, bool>("SecondaryFire", Launcher.SecondaryFire.Count, false);
                }
                mCurrentLauncher.EndWithoutLaunch();
                return;
            }

            mCurrentLauncher.TouchDown(position);

            // The pull-back sound plays only when the primary launcher takes the touch.
            AudioManager.Instance.PlayEffect(0, mAudioPullbackKey);
        }
    }

    void TouchContinue(Vector2 position)
    {        
        if (mActive)
        {
            mCurrentLauncher.TouchContinue(position);
        }

    }

    void TouchEnd(Vector2 position)
    {
        if (mActive)
        {
            mCurrentLauncher.TouchEnd(position);
        }
    }

    /// <summary>
    /// Shared by SetActive and Reset so that both discard any reticle and start from zero hold
    /// power.
    /// </summary>
    void SetUpLauncher()
    {
        if (mReticleObject != null)
        {
            Destroy(mReticleObject);
        }
        mHoldPower = 0;
    }

    void SetLaunchSelf()
    {
        // Stays set until Reset; while it is set, CleanBallistics leaves the aiming frame alone,
        // and MachineGun and Pizzaplier revert to the base launcher.
        mLaunchSelf = true;
    }

    public void TempDisableLauncher()
    {
        mCurrentLauncher.EndWithoutLaunch();
    }

    public Vector2 RecalculateY(Vector2 position)
    {
        // Stretches the vertical offset from screen centre by mYModifier. Example: height 1000, y
        // 700 and modifier 1.3 turn the offset of 200 into 260, giving 760. The centre uses
        // integer halves.
        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        Vector2 relative = position - center;

        relative.y = relative.y * mYModifier;
        return relative + center;
    }
}
