/*
 * Moves this object to a serialized low local position while a NavFollower is inside its trigger.
 * When the follower leaves, it moves back to the position recorded at Start.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class NavButton : MonoBehaviour 
{
    [SerializeField] Vector3 mLowLocalPosition;
    Vector3 mHighLocalPosition;
	
	void Start () 
    {
        // This is recorded only once, so the high position is wherever the object sits in its
        // parent when it starts.
        mHighLocalPosition = transform.localPosition;
	}

    void OnTriggerEnter(Collider i_collider)
    {
        NavFollower follower = i_collider.GetComponent<NavFollower>();

        if (follower != null)
        {
            PopPosition(ref mLowLocalPosition);
        }
    }

    void OnTriggerExit(Collider i_collider)
    {
        NavFollower follower = i_collider.GetComponent<NavFollower>();

        if (follower != null)
        {
            PopPosition(ref mHighLocalPosition);
        }
    }

    void PopPosition(ref Vector3 i_pos)
    {
        transform.localPosition = i_pos;
    }
}
