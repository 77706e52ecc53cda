/*
 * Passes each call on to every PlinkoCollider in the set; switching colliders also activates or
 * deactivates every object in mBounds, so the bounds follow the same on/off state.
 */
using UnityEngine;

public class PlinkoSet : MonoBehaviour 
{
	public PlinkoCollider[] mObjects;
	public GameObject[] mBounds;

	public void EnableColliders(bool i_value)
	{
		for(int i = 0; i < mObjects.Length; i ++)
		{
			mObjects[i].EnableCollisions(i_value);
		}
		for(int i = 0; i < mBounds.Length; i ++)
		{
			mBounds[i].SetActive (i_value);
		}
	}

	public void SetupPlinkSet(bool visible)
	{
		for(int i = 0; i < mObjects.Length; i ++)
		{
			mObjects[i].SetupPlinkCollider(visible);
		}
	}

	public void SetVisible(bool visible)
	{
		for(int i = 0; i < mObjects.Length; i ++)
		{
			mObjects[i].Visible(visible);
		}
	}
}
