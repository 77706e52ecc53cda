/*
 * Moves an object along a queue of NavNodes. SetPathQueue picks the first target. While mActive is
 * set, FixedUpdate steers toward mTarget and moves forward. When the target's trigger is entered,
 * OnTriggerEnter either takes the next node or, if the queue is empty, starts a close-in phase.
 * CloseIn slows down toward the last node and snaps onto it once the distance stops shrinking. It
 * then sends "ReachedNode" and stops the truck loop that SetPathQueue started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class NavFollower : MonoBehaviour 
{
	#region Class Members
    Rigidbody mRigidbody;
    Queue<NavNode> mPathQueue;
    [SerializeField] NavNode mTarget;
    [SerializeField] NavNode mLastNode;
    [SerializeField] float mSpeed;
    [SerializeField] float mTurnRate;
    [SerializeField] float mAngleDeviation;
    Vector3 mClosePosition;
    float mDistanceToSpot;
    float mLastCloseIn;
    bool mCloseIn;
    bool mActive;
	#endregion

	#region Class properties
	public NavNode LastNode { get { return mLastNode; } }
    public NavNode TargetNode { get { return mTarget; } }
    public bool HasTarget { get { return mTarget != null; } }
	#endregion
	
	void Start () 
    {
        mRigidbody = GetComponent<Rigidbody>();
        mPathQueue = new Queue<NavNode>();
        mLastNode = null;
	}

    void FixedUpdate()
    {
        if (mActive)
        {
            // Update position
            if (mTarget != null)
            {
                // is the shortest path to there going backwards?
                Vector3 direction = mTarget.transform.position - transform.position;
                float angle = Vector3.Angle(transform.forward, direction);
                // If the target is more than 90 degrees off, the object flips 180 degrees around Y
                // instead of turning the long way. The check below still uses the angle measured
                // before the flip.
                if (angle > 90f)
                {
                    transform.Rotate(0, 180, 0);
                }
                
                // match rotations first
                if ( angle > mAngleDeviation)
                {
                    Quaternion lookRotation = Quaternion.LookRotation(direction);
                    transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.fixedDeltaTime * mTurnRate);
                }

                // if we're good, start moving forwards
                Vector3 nextPosition = transform.position + (mRigidbody.transform.forward * mSpeed);
                // Lerping by fixedDeltaTime toward a point mSpeed ahead moves
                // mSpeed*fixedDeltaTime per step. For example, speed 10 with a 0.02 s step moves
                // 0.2 units. The transform is set directly, not through physics forces.
                mRigidbody.transform.position = Vector3.Lerp(mRigidbody.transform.position, nextPosition, Time.fixedDeltaTime);
            }
            else if (mCloseIn)
            {
                CloseIn();
            }
        }
    }
	
	void OnTriggerEnter(Collider collider)
	{
        NavNode node = collider.GetComponent<NavNode>();       
        
        if (node != null)
        {
            mLastNode = node;

            // Only the current target moves the path forward. Passing through any other node only
            // updates mLastNode.
            if (node == mTarget)
            {
                if (mPathQueue.Count > 0)
                {
                    mTarget = mPathQueue.Dequeue();
                }
                else
                {
                    mCloseIn = true;
                    // MaxValue makes the first CloseIn step always count as getting closer.
                    // mDistanceToSpot is the starting distance that later steps are scaled by.
                    mLastCloseIn = float.MaxValue;
                    mClosePosition = mTarget.transform.position;
                    mDistanceToSpot = Vector3.Distance(transform.position, mClosePosition);
                    mTarget = null;
                }
            }
        }
	}

    public void Reset(bool i_clear = false)
    {
        // Until Start has created the queue, there is nothing to clear.
        if (mPathQueue == null)
        {
            return;
        }
        mPathQueue.Clear();
        mTarget = null;

        if (i_clear)
        {
            mLastNode = null;
        }
    }

    public void SetPathQueue(Queue<NavNode> i_queue)
    {
        if (mPathQueue != i_queue)
        {
            // The caller's queue is kept by reference, so every Dequeue here and in OnTriggerEnter
            // uses up the caller's nodes.
            mPathQueue = i_queue;
        }

        // With one node or none, no target is set and no sound starts.
        if (mPathQueue.Count > 1)
        {
            // Play moving sound
            AudioManager.Instance.PlayAudioLoop(AudioManager.Instance.mTruckLoop[0]);

            NavNode node = mPathQueue.Dequeue();
        	// A first node within 2 units counts as already reached and is skipped. If it was the
        	// only node left, the method returns with mTarget unchanged and the loop sound still
        	// playing.
        	if (Vector3.Distance(node.transform.position, transform.position) < 2f)
        	{
        		if (mPathQueue.Count > 0)
        		{
        			node = mPathQueue.Dequeue();
				}
				else
				{
					return;
				}
			}
            else if (mPathQueue.Count > 0)
            {
                Vector3 direction = node.transform.position - transform.position;
                float angle = Vector3.Angle(transform.forward, direction);
                // If the first node lies behind the follower and another node follows it, the
                // first node is dropped and the next becomes the target.
                if (angle > 90f)
                {
                    node = mPathQueue.Dequeue();
                }
            }
            mTarget = node;
        }
    }

    public void SetActive(bool i_value)
    {
        mActive = i_value;
    }

    public void SetSpeed(float i_speed)
    {
        mSpeed = i_speed;
    }

    public void SetTurnRate(float i_rate)
    {
        mTurnRate = i_rate;
    }

    public void SetTarget(NavNode i_node)
    {
        mTarget = i_node;
    }

    void CloseIn()
    {
        float distance = Vector3.Distance(transform.position, mClosePosition);

        // A distance larger than the last step's means the spot was passed, so the object snaps
        // onto it.
        if (distance > mLastCloseIn)
        {
            mCloseIn = false;
            transform.position = mClosePosition;

            // Stop moving NavFollower when land on last node
            Signal.Send("ReachedNode");

            // Stop moving sound
            AudioManager.Instance.StopAudioLoop(AudioManager.Instance.mTruckLoop[0]);
        }
        else
        {
            mLastCloseIn = distance;
            // The step shrinks with the fraction of distance left. For example, halfway there it
            // is half of mSpeed*fixedDeltaTime, so the object slows as it nears.
            mRigidbody.transform.position = transform.position + transform.forward * mSpeed * Time.fixedDeltaTime * distance / mDistanceToSpot;
        }
    }
}
