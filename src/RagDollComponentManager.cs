/*
 * Applies kinematic switches and pose resets to every RagDollComponent found under this object.
 */
using UnityEngine;

public class RagDollComponentManager : MonoBehaviour 
{
	[SerializeField] private RagDollComponent[] mComponents;

	private void Start()
	{
		// Overwrites the Inspector array at Start; calls made before then use the serialized list.
		mComponents = GetComponentsInChildren<RagDollComponent>();
	}

	public void Kinematic(bool i_value)
	{
		for(int i = 0; i < mComponents.Length; i ++)
		{
			mComponents[i].Kinematic(i_value);
		}
	}

	public void ResetRagDoll()
	{
		for(int i = 0; i < mComponents.Length; i ++)
		{
			mComponents[i].Reset();
		}
	}
}
