/*
 * Fires automatically while a finger stays down: each TouchContinue refreshes pitch, yaw and the
 * aim-assisted arc preview, then launches a pizza once the fire-rate delay has passed and
 * otherwise plays pull-back. TouchDown pins a virtual drag origin at mid-width and quarter-height,
 * so pitch depends only on the finger's height. Lifting the finger or a launch-self ends the burst
 * through EndWithoutLaunch.
 */
using UnityEngine;

public class MachineGun : ILauncherTech {

    Vector3 mStartLocation;
    Launcher mLauncher;
    float mNextFireAt;

    Animator mOctopieAnimation;
    public Transform mFireFromJoint;

    bool mPulledBack;

    public MachineGun()
    {
        mLauncher = WorldManager.Instance.mGameplayLauncher;
        mOctopieAnimation = mLauncher.mOctopieAnimation;
        mFireFromJoint = mLauncher.mFireFromJoint;
    }

    public void Update()
    {
        if (mLauncher.LaunchSelf)
        {
            EndWithoutLaunch();
            mLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
            return;
        }
    }

    public void Enter()
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.mMachineGunEquip);
    }

    public void Exit()
    {

    }

    public void TouchDown(Vector2 position)
    {
        mLauncher.CameraDistance = mLauncher.PulledCamDistance;
        mLauncher.TouchModifier = 2;

        mStartLocation.x = Screen.width * .5f;
        mStartLocation.y = Screen.height * .25f;
    }

    public void TouchContinue(Vector2 position)
    {
        mLauncher.UpdateArcAngle(mStartLocation, position);
        mLauncher.SetRotations(position.x);
        mLauncher.CreateBallisticArcAimAssist(mFireFromJoint, Launcher.PIZZAFORCE);

        // Example: a 0.2 s delay allows at most five shots per second, and only while
        // touch-continue signals keep arriving.
        if (mNextFireAt > Time.time) 
        {            
            mOctopieAnimation.SetTrigger("PullBack");
            mPulledBack = true;
            return;
        }

        mNextFireAt = Time.time + mLauncher.mMachineGunFireRateDelay;
        Pizza pizza = GameObject.Instantiate(mLauncher.mPizza);
        pizza.transform.position = mLauncher.mFireFromJoint.position;
        mLauncher.FireProjectile(pizza.gameObject);
        mOctopieAnimation.SetTrigger("Fire");
        mPulledBack = false;

        Signal.Send("ShotFired");
    }

    public void TouchEnd(Vector2 position)
    {
        EndWithoutLaunch();
    }

    public void EndWithoutLaunch()
    {
        mLauncher.HoldPower = 0;
        // Tracks whether the last animation trigger was PullBack, so Fire is only triggered again
        // when needed to release that pose.
        if (mPulledBack)
        {
            mOctopieAnimation.SetTrigger("Fire");
            mPulledBack = false;
        }
        if (mLauncher.ReticleObject != null)
        {
            GameObject.Destroy(mLauncher.ReticleObject);
        }
        mLauncher.CameraDistance = mLauncher.NormalCamDistance;
        mLauncher.CleanBallistics();
    }
}
