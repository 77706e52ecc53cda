/*
 * Records a ragdoll part's local position and rotation in Awake so Reset can snap it back, and
 * switches its Rigidbody between kinematic and physics-driven.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterJoint))]
public class RagDollComponent : MonoBehaviour 
{
	private Rigidbody mRigidbody;

	private Vector3 mStartPosition;
	private Quaternion mStartRotation;

	private void Awake()
	{
		mRigidbody = GetComponent<Rigidbody>();

		mStartPosition = transform.localPosition;
		mStartRotation = transform.localRotation;
	}

	public void Kinematic(bool i_value)
	{
		mRigidbody.isKinematic = i_value;
	}

	public void Reset()
	{
		transform.localPosition = mStartPosition;
		transform.localRotation = mStartRotation;
	}
}
