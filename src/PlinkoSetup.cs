/*
 * Prepares one of two PlinkoSets, chosen by SetPipeOne, with its colliders off: set one is laid
 * out hidden and set two visible. SetActive(true) later enables that set's colliders and shows it,
 * so the setter must run first, since SetActive reads the remembered choice. SetActive(false) only
 * deactivates this object and leaves both sets as they are.
 */
using UnityEngine;

public class PlinkoSetup : MonoBehaviour 
{
	public PlinkoSet mSet1;
	public PlinkoSet mSet2;

	private bool mPipeOneSet;

	public bool SetPipeOne
	{
		set
		{
			mPipeOneSet = value;
			if(mPipeOneSet)
			{
				if(mSet1 != null)
				{
					mSet1.gameObject.SetActive(true);
					mSet1.EnableColliders(false);
					mSet1.SetupPlinkSet(false);
				}
			}
			else
			{
				if(mSet2 != null)
				{
					mSet2.gameObject.SetActive(true);
					mSet2.EnableColliders(false);
					mSet2.SetupPlinkSet(true);
				}
			}
		}
	}

	public void SetActive(bool i_value)
	{
		gameObject.SetActive(i_value);
		if(i_value)
		{
			if(mPipeOneSet)
			{
				if(mSet1 != null)
				{
					mSet1.EnableColliders(true);
					mSet1.SetVisible(true);
				}
			}
			else
			{
				if(mSet2 != null)
				{
					mSet2.EnableColliders(true);
					mSet2.SetVisible(true);
				}
			}
		}
	}
}
