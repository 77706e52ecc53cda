/*
 * Enemy whose attack shakes the main camera for mShakeDuration seconds, at most once every
 * mCooldown seconds; e.g. a shake at time 5 blocks another until after 7.
 */
using UnityEngine;

public class NevelEnemy : AttackingEnemy {

    private float mCooldownTime = 0;
    public float mCooldown = 2;
    public float mShakeDuration = 2;

    protected override void FireUniqueAttack()
    {
        if (mCooldownTime < Time.time)
        {
            mCooldownTime = Time.time + mCooldown;
            MainCamera camera = Camera.main.GetComponent<MainCamera>();
            if (camera != null)
            {
                camera.ShakeCamera(mShakeDuration, .5f);
            }
        }
    }
}
