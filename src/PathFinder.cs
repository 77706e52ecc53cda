/*
 * Drives a NavFollower over a chain of NavNode children linked by Next and Prev. FindPath walks
 * from the follower's last node (or node 0) along Next, queuing every node until it reaches the
 * target, then hands the queue to the follower; if the chain ends first, it retries along Prev.
 * Next and Prev step mCurrentNavNodeIndex to the neighbouring node that carries a BoroughNode,
 * clamping to the last or first such node, then set it as the current borough and path to it.
 * Start must run before the other members, because it fills the node array and the queue.
 */
using UnityEngine;
using System.Collections.Generic;
public class PathFinder : MonoBehaviour
{
	#region members
	[SerializeField]
	private NavFollower mFollower;
	[SerializeField]
	private NavNode[] mNodes;
	private Queue<NavNode> mQueue;
	private int mCurrentNavNodeIndex;
	#endregion

	#region unity messages
	private void Start()
	{
		mFollower = WorldManager.Instance.mWorldMapNavFollower;
		// The child order defines the indices used by Next, Prev and CurrentNode; the Next and
		// Prev links that FindTargetPath follows are separate from this order.
		mNodes = GetComponentsInChildren<NavNode>();
		mQueue = new Queue<NavNode>();
		mCurrentNavNodeIndex = 0;
	}
	#endregion
	
	public int Length
	{
		get
		{
			return mNodes.Length;
		}
	}
	
	public int CurrentNode
	{
		get
		{
			
			return mCurrentNavNodeIndex;
		}
		set
		{
			mCurrentNavNodeIndex = value;
		}
	}
	
	public void ClickedNode(NavNode i_node)
	{
		mCurrentNavNodeIndex = FindTargetIndex(i_node);
	}
	
	public Transform TransfromNode()
	{
		return mNodes[mCurrentNavNodeIndex].transform;
	}
	
	public void FindPath(NavNode i_target)
	{
		// Skips replanning when the follower is already heading to this target.
		if(mFollower.HasTarget &&
		   mFollower.TargetNode == i_target)
		{
			return;
		}
		
		mQueue.Clear();
		NavNode start = mFollower.LastNode;
		if(start == null)
		{
			start = mNodes[0];
		}
		
		// try forward
		if(!FindTargetPath(start, i_target))
		{
			mQueue.Clear();
			Debug.Log ("Unable to find path Forward trying backward");
			if(!FindTargetPath(start, i_target, false))
			{
				Debug.Log ("Unable to find path BACKward");
			}
		}
	}
	
	public void Next()
	{
		int index = NextIndex();
		mCurrentNavNodeIndex = index;
		NavNode target = mNodes[index];
		WorldManager.Instance.mBoroughManager.Borough = target.GetComponent<BoroughNode>();
		FindPath(target); 
	}
	
	public void Prev()
	{
		int index = PrevIndex();
		mCurrentNavNodeIndex = index;
		NavNode target = mNodes[index];
		WorldManager.Instance.mBoroughManager.Borough = target.GetComponent<BoroughNode>();
		FindPath(target);
	}
	
	public void NextBorough()
	{
		NextIndex();
	}
	
	private int NextIndex()
	{
		// Skips nodes without a BoroughNode. For example, from index 2, with nodes 3 and 4 lacking
		// one and node 5 having one, this returns 5; running past the end returns the last borough
		// index.
		int index = mCurrentNavNodeIndex + 1;
		if(index >= mNodes.Length)
		{
			// no more
			return LastBorough();
		}
		
		BoroughNode borough = mNodes[index].GetComponent<BoroughNode>();
		while(borough == null)
		{
			index += 1;
			if(index >= mNodes.Length)
			{
				return LastBorough();
			}
			borough = mNodes[index].GetComponent<BoroughNode>();
		}
		return index;
	}
	
	private int PrevIndex()
	{
		// This mirrors NextIndex going down, and falls back to the first borough index below zero.
		int index = mCurrentNavNodeIndex - 1;
		if(index < 0)
		{
			// no more
			return FirstBorough();
		}
		
		BoroughNode borough = mNodes[index].GetComponent<BoroughNode>();
		while(borough == null)
		{
			index -= 1;
			if(index < 0)
			{
				return FirstBorough();
			}
			borough = mNodes[index].GetComponent<BoroughNode>();
		}
		return index;
	}
	
	private int LastBorough()
	{
		for(int i = mNodes.Length -1; i >= 0; i--)
		{
			BoroughNode borough = mNodes[i].GetComponent<BoroughNode>();
			if(borough != null)
			{
				return i;
			}
		}
		// Returns -1 when no node carries a BoroughNode.
		return -1;
	}
	
	private int FirstBorough()
	{
		for(int i = 0; i < mNodes.Length; i++)
		{
			BoroughNode borough = mNodes[i].GetComponent<BoroughNode>();
			if(borough != null)
			{
				return i;
			}
		}
		return -1;
	}
	
	public BoroughNode GetFirstBorough()
	{
		return mNodes[FirstBorough()].GetComponent<BoroughNode>();
	}
	
	private int FindTargetIndex(NavNode i_target)
	{
		for(int i = 0; i < mNodes.Length; i++)
		{
			if(mNodes[i] == i_target)
			{
				return i;
			}
		}
		return -1;
	}
	
	private NavNode GetNextTarget(bool i_useNext)
	{
		// Starts at the current index and follows Next or Prev links until it finds a node with a
		// BoroughNode, which also becomes the current borough; returns null if the chain ends
		// first.
		NavNode node = mNodes[mCurrentNavNodeIndex];
		while(node != null)
		{
			BoroughNode boroughNode = node.GetComponent<BoroughNode>();
			if(boroughNode != null)
			{
				WorldManager.Instance.mBoroughManager.Borough = boroughNode;
				return node;
			}
			else
			{
				if(i_useNext)
				{
					node = node.Next;
				}
				else
				{
					node = node.Prev;
				}
			}
		}
		return null;
	}
	
	private bool FindTargetPath(NavNode i_start, NavNode i_end, bool i_useNext = true)
	{
		NavNode node = i_start;
		// Every visited node is queued, so on success the follower receives the whole route, start
		// and end included.
		while(node != null)
		{
			mQueue.Enqueue(node);
			if(node == i_end)
			{
				mFollower.SetPathQueue(mQueue);
				return true;
			}
			if(i_useNext)
			{
				node = node.Next;
			}
			else
			{
				node = node.Prev;
			}
		}
		return false;
	}
}
