/*
 * Shows one randomly picked variant from mObjects and switches this object's collider on or off;
 * the picked variant is remembered so later visibility changes touch only it.
 */
using System;

using UnityEngine;

public class PlinkoCollider : MonoBehaviour 
{
	public GameObject[] mObjects;

	public GameObject mVisibleObject;

	private Collider mCollider;

	public void EnableCollisions(bool i_value)
	{
		if(mCollider == null)
		{
			mCollider = GetComponent<Collider>();
		}
		mCollider.enabled = i_value;
	}

	public void SetupPlinkCollider(bool visible = true)
	{
		for(int i = 0; i < mObjects.Length; i ++)
		{
			mObjects[i].SetActive(false);
		}

		// Range with int arguments excludes the upper bound, so the index runs from 0 to Length -
		// 1.
		int randIndex = UnityEngine.Random.Range(0, mObjects.Length);
		mObjects[randIndex].SetActive(true);
		mVisibleObject = mObjects[randIndex];
		mVisibleObject.SetActive(visible);
	}

	public void Visible(bool i_value)
	{
		if(mVisibleObject != null)
		{
			mVisibleObject.SetActive(i_value);
		}
	}
}
