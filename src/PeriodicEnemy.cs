/*
 * Window enemy that attacks on a fixed timer while acting as an enemy. Update schedules attacks
 * every mAttackDelay seconds and plays Attack, whose completion returns the enemy to looping Idle.
 * A pizza delivery disables attacks until mDefeatDelay has passed, and then Update re-enables
 * them. When the enemy is a patron, Update does nothing here, and deliveries pay and celebrate
 * instead.
 */
using UnityEngine;

public class PeriodicEnemy : WindowEnemy
{
    public float mAttackDelay;
    float mNextAttack;
    float mResumeAttack;

    bool mDisabled;

    public override void Update()
    {
        base.Update();

        if (mPatron)
            return;

        // Recovering from a delivery also clears mSatisfied.
        if (mDisabled && mResumeAttack < Time.time)
        {
            mDisabled = false;
            mSatisfied = false;
        }

        if (mDisabled)
            return;

        // Zero marks an unscheduled timer, so the first active frame only schedules. With delay 4
        // starting at t=10, attacks come after 14, 18 and so on.
        if (mNextAttack == 0)
        {
            mNextAttack = Time.time + mAttackDelay;
            return;
        }

        if (mNextAttack < Time.time)
        {
            mNextAttack = Time.time + mAttackDelay;
            // With the RPP launcher the timer keeps running but no attack is made.
            if (WorldManager.Instance.mGameplayLauncher.Type == Launcher.LauncherAugment.RPP)
                return;
            // Without an attack event the attack fires here at once; AnimationEvent also fires it
            // whenever the animation emits an Attack event.
            if(!mAttackEvent)
                FireUniqueAttack();
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0, "Attack", false);
            mAnimation.state.Complete -= AttackComplete;
            mAnimation.state.Complete += AttackComplete;
        }
    }

    public override void SetAsPatron(bool i_value)
    {
        mAnimation.state.Complete -= AttackComplete;
        base.SetAsPatron(i_value);
    }

    protected override void AnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        base.AnimationEvent(state, trackIndex, e);

        if (e.Data.name == "Attack")
        {
            FireUniqueAttack();
        }
    }

    void AttackComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        mAnimation.state.Complete -= AttackComplete;
        if (mPatron)
            return;

        mAnimation.state.ClearTrack(0);
        mAnimation.state.SetAnimation(0, "Idle", true);
    }


    public override void PizzaDelivered()
    {
        // Recorded on every delivery, in either role.
        WorldManager.LevelSendData.mEnemiesDisabled.Add(mType.ToString());

        mSatisfied = true;

        if (!mPatron )
        {
            // Further deliveries while already disabled do nothing beyond marking the enemy
            // satisfied.
            if (!mDisabled)
            {
                AudioManager.Instance.PlayWindowEnemyClip(mAudioKey, AudioManager.ClipType.Hit);

                Signal.Send<int>("AddScore", mPizzaPayout);
                Signal.Send<Vector3, int>("PlusScore", transform.position, mPizzaPayout);
                mDisabled = true;
                mResumeAttack = Time.time + mDefeatDelay;
                mAnimation.state.ClearTrack(0);
                mAnimation.state.SetAnimation(0, "Hit", false);
                mAnimation.state.Complete -= AttackComplete;
                mAnimation.state.Complete -= DefeatComplete;
                mAnimation.state.Complete += DefeatComplete;
            }
        }
        else
        {
            mAnimation.state.Complete -= DefeatComplete;

            int payout = (int)(mDeliveryPayout * WorldManager.Instance.UnlockManager.DeliveryModifier);
            Signal.Send<int>("AddScore", payout);
            Signal.Send<Vector3, int>("PlusScore", transform.position, payout);
            Signal.Send("SuccessCustomer");
            AudioManager.Instance.PlayWindowEnemyClip(mAudioKey, AudioManager.ClipType.Success);
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0, "Celebrate", false);
            mAnimation.state.Complete += DeliveryComplete;
        }
    }
}
