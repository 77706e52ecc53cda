/*
 * Switches the octopus between slingshot, flying and plinko presentations by calling exit and
 * enter routines from SetMode. Start records the fly and plinko objects' initial transforms so the
 * exit routines can restore them. Slingshot mode listens for the "SecondaryFire" signal to show a
 * held item, and plinko mode makes FixedUpdate keep the main camera at the plinko ball's height.
 * While an augment other than RPP or the base launcher is active, a football trigger reverts to
 * the base launcher, at most once per second.
 */
using System;
using UnityEngine;
using Obstacles;
public class Octopus : MonoBehaviour
{
    public enum Mode
    {
        Slingshot,
        Fly,
        Plinko
    }


    public Animation mAnimatorOctopusFly;
    public Animator mAnimatorOctopusSlingShot;
    public Animator mAnimatorOctopusCelebrate;
    public Animator mAnimatorOctopusClimb;

    public GameObject mOctopusSlingshot;
    public GameObject mOctopusFly;
    public OctopusCollisionWithGround mOctopusPlinko;

    public GameObject mTrout;
    public GameObject mSquid;
    public GameObject mChicken;

    public Transform mCelebrateCameraPosition;

    private Vector3 mStartPosPlinko;
    private Vector3 mStartPosFly;
    private Quaternion mStartRotPlinko;
    private Quaternion mStartRotFly;
    private Vector3 mHitlocation;
    private float mFootballHitCooldown;

    private Mode mMode;
    private bool mFollowPlinko;
    private bool mLandAnimaiton;

    public GameObject OctopusFly { get { return mOctopusFly; } }
    /// <summary>
    /// This property can only be written. EnterPlinko reads the stored value, so it must be set
    /// before switching to plinko mode.
    /// </summary>
    public Vector3 HitLocation { set { mHitlocation = value; } }
    public bool LandFormation { get { return mLandAnimaiton; } }

    void Start()
    {
        mStartPosFly = mOctopusFly.transform.position;
        mStartRotFly = mOctopusFly.transform.rotation;

        mStartPosPlinko = mOctopusPlinko.transform.position;
        mStartRotPlinko = mOctopusPlinko.transform.rotation;
    }

    void FixedUpdate()
    {
        if (mFollowPlinko)
        {
            Vector3 position = mOctopusPlinko.transform.position;

            Vector3 cameraposition = Camera.main.transform.position;
            // Only the camera's height follows the ball; its x and z stay unchanged.
            cameraposition.y = position.y;

            Camera.main.transform.position = cameraposition;
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        // While the RPP augment is active, trigger contacts are ignored entirely.
        if(WorldManager.Instance.mGameplayLauncher.Type == Launcher.LauncherAugment.RPP)
        {
            return;
        }

        // The cooldown starts at 0, so the first hit passes. A hit at t = 10 sets it to 11, and
        // contacts before then are ignored.
        if (mFootballHitCooldown < Time.time)
        {
            if (WorldManager.Instance.mGameplayLauncher.Type != Launcher.LauncherAugment.BaseLauncher)
            {
                if (collider.GetComponent<Football>() != null)
                {
                    mFootballHitCooldown = Time.time + 1;
                    WorldManager.Instance.mGameplayLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
                    Camera.main.GetComponent<MainCamera>().ShakeCamera(0.3f, 0.1f);
                    // This expects a ScreenAttack component on the same object.
                    gameObject.GetComponent<ScreenAttack>().BlockScreen();
                }
            }
        }
    }

    public void SwitchAnimationToLand()
    {
        mLandAnimaiton = true;
        // The fly body's box collider is enabled only when landing begins.
        mOctopusFly.GetComponent<BoxCollider>().enabled = true;
        mAnimatorOctopusFly.Stop();
        mAnimatorOctopusFly.Play("Land");
    }

    public Mode GetMode()
    {
        return mMode;
    }

    public void SetMode(Mode i_mode)
    {
        mMode = i_mode;

        switch (mMode)
        {
            case Mode.Slingshot:
                ExitPlinko();
                ExitFly();

                EnterSlingShot();
                break;
            case Mode.Fly:
                ExitSlingShot();

                EnterFly();
                break;
            case Mode.Plinko:
                ExitFly();

                EnterPlinko();
                break;
        }
    }

    #region Modes
    public void EnterSlingShot()
    {
        // Every call adds the listener again, so each EnterSlingShot must be matched by an
        // ExitSlingShot to avoid duplicate handling.
        Signal.AddListener<Launcher.SecondaryFire, bool>("SecondaryFire", SecondaryFire);
    }

    public void ExitSlingShot()
    {
        Signal.RemoveListener<Launcher.SecondaryFire, bool>("SecondaryFire", SecondaryFire);
    }

    public void EnterFly()
    {
        // Reparenting under the gameplay container detaches the body from this object during
        // flight; ExitFly restores the parent.
        mOctopusFly.transform.SetParent(WorldManager.Instance.mGameplayGameObjects.transform);
        mLandAnimaiton = false;
        mAnimatorOctopusFly.Stop();
        mAnimatorOctopusFly.Play("Start");
        // FlyLoop is queued to start after the Start clip finishes.
        mAnimatorOctopusFly.PlayQueued("FlyLoop");
        mOctopusFly.gameObject.SetActive(true);
    }

    public void ExitFly()
    {
        mOctopusFly.transform.SetParent(transform);
        mOctopusFly.transform.position = mStartPosFly;
        mOctopusFly.transform.rotation = mStartRotFly;

        Rigidbody rigid = mOctopusFly.GetComponent<Rigidbody>();

        if(rigid != null)
        {
            rigid.velocity = Vector3.zero;
            // Any Rigidbody on the fly body is stopped and destroyed, so the object is reset
            // without one.
            Destroy(rigid);
        }


        mOctopusFly.gameObject.SetActive(false);
    }

    public void EnterPlinko()
    {
        mOctopusPlinko.transform.SetParent(WorldManager.Instance.mGameplayGameObjects.transform);
        
        // The camera is reparented too, and ExitPlinko moves it back under the game flow state
        // machine.
        Camera.main.transform.SetParent(WorldManager.Instance.mGameplayGameObjects.transform);

        Vector3 position = mHitlocation;
        // The ball is placed one diameter toward -z from the hit point. For example, a radius of
        // 0.5 with a z scale of 2 gives an offset of 2 units.
        position.z -= mOctopusPlinko.GetComponent<SphereCollider>().radius * mOctopusPlinko.transform.localScale.z * 2;

        // OnEnter runs before the position is set and before the ball is activated.
        mOctopusPlinko.OnEnter();
        mOctopusPlinko.transform.position = position;

        mOctopusPlinko.gameObject.SetActive(true);

        WorldManager.Instance.mOctopusManager.EquipFromManager();

        mFollowPlinko = true;

        // Sets the octopus plinko body static while he waits to be in menu
        mOctopusPlinko.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // These constraints keep the ball moving in the XY plane and rotating only about z.
        mOctopusPlinko.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
    }

    public void ExitPlinko()
    {
        Camera.main.transform.SetParent(WorldManager.Instance.mGameFlowStateMachine.transform);
        mOctopusPlinko.transform.SetParent(transform);

        mFollowPlinko = false;

        mOctopusPlinko.transform.position = mStartPosPlinko;
        mOctopusPlinko.transform.rotation = mStartRotPlinko;

        // Constraints are cleared before deactivation, so the next EnterPlinko sets them again.
        mOctopusPlinko.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        mOctopusPlinko.gameObject.SetActive(false);
    }
    #endregion

    private void SecondaryFire(Launcher.SecondaryFire i_type, bool i_value)
    {
        // The animator flag follows i_value, but the item shown depends only on i_type. All three
        // items are hidden first, and a type with no case shows none.
        SetSecondaryFire(i_value);

        mChicken.SetActive(false);
        mTrout.SetActive(false);
        mSquid.SetActive(false);

        switch (i_type)
        {
            case Launcher.SecondaryFire.Chicken:
                mChicken.SetActive(true);
                break;

            case Launcher.SecondaryFire.RainbowTrout:
                mTrout.SetActive(true);
                break;

            case Launcher.SecondaryFire.Squid:
                mSquid.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Set if the octopus is on fire
    /// </summary>
    /// <param name="i_value"></param>
    private void SetSecondaryFire(bool i_value)
    {
        mAnimatorOctopusSlingShot.SetBool("SecondaryFire", i_value);
        
    }
}
