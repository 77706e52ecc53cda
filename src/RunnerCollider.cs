/*
 * Base trigger for Runner contacts: OnTriggerEnter forwards only colliders that carry a Runner to
 * RunCollider, which subclasses override; the base version only logs.
 */
using UnityEngine;

public class RunnerCollider : MonoBehaviour
{
    #region MonoBehaviour

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.GetComponent<Runner>() != null)
        {
            RunCollider(collider);
        }
    }

    #endregion MonoBehaviour

    #region RunnerCollider

    public virtual void RunCollider(Collider collider)
    {
        Debug.Log("RunnerCollider Called RunCollider() on Base Class. This has no effect.");
    }

    #endregion RunnerCollider
}
