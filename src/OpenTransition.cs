/*
 * Passes straight through: the first Process after Enter hands the gameplay state machine on to
 * "TransIntro".
 */
using UnityEngine;

public class OpenTransition : StateMachine.AState
{
    public OpenTransition(GamePlay i_gameplay)
    {
        mHash = "OpenTransition".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mStateMachine.AddState(this);
    }

    public override void Enter()
    {
        mExit = false;
    }

    public override void Process()
    {
        mExit = true;
        Exit();
    }

    public override void Exit()
    {
        // Because of this guard, an Exit call that arrives before Process has run leaves the state
        // machine unchanged.
        if (mExit)
        {
            mStateMachine.SetState("TransIntro");
        }
    }
}
