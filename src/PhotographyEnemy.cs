/*
 * Enemy whose attack blocks the screen through its ScreenAttack component, at most once per
 * mCooldown seconds.
 */
using UnityEngine;

public class PhotographyEnemy : AttackingEnemy {

    private float mCooldownTime = 0;
    public float mCooldown = 2;

    protected override void FireUniqueAttack()
    {
        if (mCooldownTime < Time.time)
        {
            mCooldownTime = Time.time + mCooldown;
            gameObject.GetComponent<ScreenAttack>().BlockScreen();
        }
    }
}
