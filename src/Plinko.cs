/*
 * Runs the fall down the building after the truck hits it. Enter places the plinko octopus at the
 * hit point, turns on plinko on every floor, hides the truck and scissor lift, and switches to
 * fall gravity. A "HitBottom" signal sets the octopus to slingshot mode and flags exit. Process
 * then calls Exit, which undoes each of those changes and moves to "TransEnd".
 */
using UnityEngine;

public class Plinko : StateMachine.AState
{
    private GamePlay mGameplay;
    private LevelManager mLevelManager;
    private Octopus mOctopus;

    public Plinko(GamePlay i_gameplay)
    {
        mHash = "Plinko".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;
        mLevelManager = WorldManager.Instance.mLevelManager;
        mOctopus = WorldManager.Instance.mGameplayOctopus;

        mStateMachine.AddState(this);
    }

    #region EAStates

    public override void Enter()
    {
        mExit = false;
        // Reset lift near the end of the level so they don't
        // cause any weird problems with down climb.
        mGameplay.ResetLift();
        WorldManager.Instance.mGameplayScissorLift.SetActive(false);

        // BuildingHitLocation is stored by TransRunner's HitBuilding handler before this state is
        // entered.
        mOctopus.mOctopusPlinko.transform.position = mGameplay.BuildingHitLocation;
        Signal.AddListener("HitBottom", ReachedFloor);

        TurnOnPlinko(true);
        WorldManager.Instance.mGameplayTruckContainer.SetActive(false);

        // The gravity change is global, so Exit has to put WorldManager.Gravity back.
        Physics.gravity = new Vector3(0, WorldManager.FallGravity, 0);
        
    }

    public override void Process()
    {
        if (!mExit)
        {
            return;
        }
        Exit();
    }

    /// <summary>
    /// The cleanup steps run on every Exit call. The switch to the next state happens only when
    /// ReachedFloor has set mExit.
    /// </summary>
    public override void Exit()
    {
        mOctopus.ExitPlinko();
        Physics.gravity = new Vector3(0, WorldManager.Gravity, 0);
        Signal.RemoveListener("HitBottom", ReachedFloor);
        mLevelManager.DontShowMoney();

        TurnOnPlinko(false);

        WorldManager.Instance.mGameplayTruckContainer.SetActive(true);
        WorldManager.Instance.mGameplayScissorLift.SetActive(true);

        if (mExit)
        {
            // "TransEnd" is the name TransEndScreen registers under.
            mStateMachine.SetState("TransEnd");
        }
    }

    #endregion

    private void ReachedFloor()
    {
        mOctopus.SetMode(Octopus.Mode.Slingshot);
        mExit = true;
    }

    private void TurnOnPlinko(bool i_value)
    {
        Floor[] floors = mLevelManager.Floors;

        foreach (Floor f in floors)
        {
            f.TurnOnPlink(i_value);
        }

    }
}
