/*
 * A waypoint trigger linked to a next and a previous node. Any NavFollower that enters it takes on
 * this node's speed and turn rate.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class NavNode : MonoBehaviour 
{
	[SerializeField] NavNode mNext;
	[SerializeField] NavNode mPrev;
    [SerializeField] float mSpeed;
    [SerializeField] float mTurnRate;
	
	void Start () 
    {
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        
        if(renderer != null)
        {
            // Only the mesh is hidden. The collider still works as a trigger.
            renderer.enabled = false;
        }
	}

    void Update()
    {

    }

    void OnTriggerEnter(Collider i_collider)
    {
        NavFollower follower = i_collider.GetComponent<NavFollower>();

        if (follower != null)
        {
            follower.SetSpeed(mSpeed);
            follower.SetTurnRate(mTurnRate);
        }
    }

    public NavNode Next { get { return mNext; } }
    public NavNode Prev { get { return mPrev; } }
}
