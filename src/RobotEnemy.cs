/*
 * Gives the robot enemy a laser attack. FireUniqueAttack, once its cooldown has passed, adds a
 * LineRenderer from just above the robot to the gameplay octopus and shakes the camera. Update
 * scrolls the laser texture while the laser is on, and after mLaserDuration RemoveLaser destroys
 * it and reactivates the gameplay launcher. Cleanup removes any live laser before the base
 * cleanup.
 */
using UnityEngine;

public class RobotEnemy : AttackingEnemy
{
    public Material mLaserMaterial;
    public float mCooldown = 2.0f;
    public float mLaserDuration = 1.0f;
    private float mCooldownTime;
    private float mCleanupTime;
    private LineRenderer mLaser;
    private Vector2 mOffsetLineRenderer;

    [SerializeField]
    private float mOffsetYFirePosition;
    [SerializeField]
    private float mAnimationRate;
    [SerializeField]
    private int mLineRendererSortOrder;
    private bool mLineOn;

    protected override void FireUniqueAttack()
    {
        // Time.time must pass the time set at the last shot; with the default 2 s cooldown, a shot
        // at t=10 blocks further shots until after t=12.
        if (mCooldownTime < Time.time)
        {
            mLaser = gameObject.AddComponent<LineRenderer>();
            mLaser.SetVertexCount(2);
            
            Vector3 startPosition = transform.position;
            startPosition.y += mOffsetYFirePosition;
            mLaser.SetPosition(0, startPosition);
            mLaser.SetPosition(1, WorldManager.Instance.mGameplayOctopus.transform.position);
            mLaser.SetWidth(1.0f, 1.0f);
            mLaser.material = mLaserMaterial;
            mLaser.sortingOrder = mLineRendererSortOrder;
            mOffsetLineRenderer = mLaser.material.mainTextureOffset;
            mLineOn = true;

            mCooldownTime = Time.time + mCooldown;
            mCleanupTime = Time.time + mLaserDuration;

            MainCamera mainCamera = Camera.main.GetComponent<MainCamera>();
            if(mainCamera != null)
            {
                mainCamera.ShakeCamera(mLaserDuration, 0.5f);
            }
        }
    }

    public void Update()
    {
        base.Update();

        if(mLineOn)
        {
            mOffsetLineRenderer.x -= mAnimationRate * Time.deltaTime;

            // The offset wraps back to 1 once it drops below 0, so the laser pattern scrolls in an
            // endless loop.
            if (mOffsetLineRenderer.x < 0)
            {
                mOffsetLineRenderer.x = 1;
            }

            mLaser.material.mainTextureOffset = mOffsetLineRenderer;
        }

        // The laser is removed at the first frame after mCleanupTime, which is one second after
        // firing by default.
        if (mLaser != null && Time.time > mCleanupTime)
        {
            RemoveLaser();
        }
    }

    public void RemoveLaser()
    {
        if(mLaser != null)
        {
            mLineOn = false;
            Destroy(mLaser);
            mLaser = null;
            WorldManager.Instance.mGameplayLauncher.SetActive(true);
        }
    }

    public override void Cleanup()
    {
        RemoveLaser();
        base.Cleanup();
    }
}
