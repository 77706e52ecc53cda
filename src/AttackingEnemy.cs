/*
 * Window enemy that answers pizza hits with an Attack animation and answers deliveries in one of
 * two ways: it is disabled for a time, or, when serving as a patron, it celebrates and pays out.
 * The attack effect fires at once on the hit, or from AnimationEvent if the skeleton defines an
 * Attack event. Handlers on Spine's shared Complete callback are removed again before state
 * changes, so a stale handler cannot reset the animation.
 */
using UnityEngine;
using Spine;

public class AttackingEnemy : WindowEnemy
{
    public bool mDisabled;
    protected float mResumeAttack;

    public override void Start()
    {
        base.Start();

        // Decides once at start which path fires FireUniqueAttack; without this event the attack
        // is fired directly from OnTriggerEnter.
        if (mAnimation.state.Data.skeletonData.FindEvent("Attack") != null)
        {
            mAttackEvent = true;
        }
    }

    // once attack is done, return to idle
    public override void Update()
    {
        base.Update();
        
        if (mPatron)
        {
            return;
        }

        // Ends the disabled period set in PizzaDelivered: once Time.time passes mResumeAttack the
        // enemy becomes unsatisfied again and loops Idle.
        if (mDisabled && mResumeAttack < Time.time)
        {
            mSatisfied = false;
            mDisabled = false;
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0, "Idle", true);
        }
    }

    // on pizza hit, attack!
    public virtual void OnTriggerEnter(Collider collider)
    {
        if (mPatron)
        {
            return;
        }

        if (collider.GetComponent<Pizza>() != null
            && !mDisabled)
        {
            // This condition is to avoid multiple attacks while the enemy is already attacking
            if (mAnimation.state.GetCurrent(0) == null || mAnimation.state.GetCurrent(0).Animation.name != "Attack") {  
                mAnimation.state.ClearTrack(0);
                mAnimation.state.SetAnimation(0, "Attack", false);
                mAnimation.state.Complete += AttackComplete;

                AudioManager.Instance.PlayWindowEnemyClip(mAudioKey, AudioManager.ClipType.Attack);
            }

            // This check sits outside the animation guard, so without an Attack event every pizza
            // hit fires the attack again, even while Attack is already playing.
            if (!mAttackEvent)
            {
                OnAttack();
                FireUniqueAttack();
            }
        }
    }

    // watch for attack event
    override protected void AnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        base.AnimationEvent(state, trackIndex, e);

        if (e.Data.name == "Attack")
        {
            FireUniqueAttack();
        }
    }

    void AttackComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Complete is raised for any finished animation, so the handler unhooks itself at once to
        // run just for this attack.
        mAnimation.state.Complete -= AttackComplete;
        
        if (!mPatron)
        {
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0, "Idle", true);
        }
    }

    public override void SetAsPatron(bool i_value)
    {
        // Unhooks first so a pending attack completion cannot switch a new patron back to Idle.
        mAnimation.state.Complete -= AttackComplete;
        base.SetAsPatron(i_value);
    }

    // don't let neglectable enemies to hit the window
    public override void PizzaDelivered() {
		WorldManager.LevelSendData.mEnemiesDisabled.Add(mType.ToString());
        mSatisfied = true;
        // starts the disable animation but does not get rid of the collider so it will disable the window
        if (!mPatron)
        {
            if (!mDisabled) {
                AudioManager.Instance.PlayWindowEnemyClip(mAudioKey, AudioManager.ClipType.Hit);
                mDisabled = true;
                // For example, with mDefeatDelay 3 and Time.time 10, Update restores the enemy at
                // time 13.
                mResumeAttack = Time.time + mDefeatDelay;
                mAnimation.state.Complete -= AttackComplete;
                mAnimation.state.ClearTrack(0);
                mAnimation.state.SetAnimation(0, "Hit", false);

                // Removing before adding keeps DefeatComplete subscribed at most once if it is
                // still hooked from an earlier hit.
                mAnimation.state.Complete -= DefeatComplete;
                mAnimation.state.Complete += DefeatComplete;

                Signal.Send("AddScore", mPizzaPayout);
                Signal.Send("PlusScore", transform.position, mPizzaPayout);
            }
        }
        else
        {
            mAnimation.state.Complete -= DefeatComplete;
            mAnimation.AnimationName = "Celebrate";

            // Truncated toward zero: mDeliveryPayout 10 with a modifier of 1.25 gives 12.
            int payout = (int)(mDeliveryPayout * WorldManager.Instance.UnlockManager.DeliveryModifier);

            Signal.Send("AddScore", payout);
            Signal.Send("PlusScore", transform.position, payout);
            Signal.Send("SuccessCustomer");
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0, "Celebrate", false);
            mAnimation.state.Complete += DeliveryComplete;

        }
	}
}
