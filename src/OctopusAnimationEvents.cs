/*
 * A state behaviour that sends one configured signal name when its animator state is entered and
 * another when it is exited. Either send is skipped when its name is null or empty.
 */
using UnityEngine;

public class OctopusAnimationEvents : StateMachineBehaviour
{
    public string mStartEvent;
    public string mEndEvent;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        if (mStartEvent != null && mStartEvent != string.Empty)
        {
            Signal.Send(mStartEvent);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        if (mEndEvent != null && mEndEvent != string.Empty)
        {
            Signal.Send(mEndEvent);
        }
    }
}
