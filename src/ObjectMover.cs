/*
 * Moves a game object toward a fixed point or a followed object, then sends an optional signal and
 * removes itself. Lerp mode eases with Vector3.Lerp and Move mode steps at constant speed with
 * MoveTowards. The static MoveObject overloads are the entry points: they replace any ObjectMover
 * already on the object and set speed, signal, deviation and target. Update reads the followed
 * object's position each frame and finishes once the distance is under 0.0001.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
	public enum MoveType
	{
		None,
		Lerp,
		Move
	}

	private GameObject mDestinationObject;
	private Vector3 mDestination;
	private MoveType mMoveType;
	private float mSpeed;
	private string mSignalString;
	/// <summary>
	/// Per-axis snap distance for Lerp mode; both MoveObject overloads overwrite this default with
	/// their deviation argument.
	/// </summary>
	private float mDeviation = 5;

	private bool mObjectMove;

	public Vector3 Destination {
		get {
			return mDestination;
		}
		set {
			mDestination = value;
		}
	}

	private void Update()
	{
		//while the move type isn't none
		//if movotype is lerp so its moving to a position
		//move type is move so it simply moves to a position
		
		if(mObjectMove)
		{
			// A destroyed or missing target object ends the move without sending the signal.
			if(mDestinationObject == null)
			{
				RemoveComponent();
				return;
			}
			mDestination = mDestinationObject.transform.position;
		}

		//Lerp is way too fast in movement.  We can't use it like this
		if (mMoveType == MoveType.Lerp && this.gameObject.transform.position != mDestination) 
		{
			this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, mDestination, Time.deltaTime * mSpeed);

			Vector3 difference = mDestination - this.gameObject.transform.position;

			// Lerp only closes part of the gap each frame, so the position snaps once every axis
			// is within mDeviation; with deviation 0.05 and a gap of 0.03 on each axis it lands
			// exactly.
			if (difference.x < mDeviation && difference.x > -mDeviation && 
				difference.y < mDeviation && difference.y > -mDeviation &&
				difference.z < mDeviation && difference.z > -mDeviation) 
			{
				this.gameObject.transform.position = mDestination;
			}
		}
		else if (mMoveType == MoveType.Move && this.gameObject.transform.position != mDestination) 
		{
			float distance = Vector3.Distance(this.gameObject.transform.position, mDestination);
			// Within one unit of the target, the move snaps instead of stepping.
			if (distance < 1)
			{
				this.gameObject.transform.position = mDestination;
			}
			else
			{
				this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, mDestination, Time.deltaTime * mSpeed);
			}
		}
			
		// With MoveType.None nothing moves and this check never passes, so the component stays
		// until it is removed.
		if (CloseEnough(this.gameObject.transform.position, mDestination) && mMoveType != MoveType.None) 
		{
			//signal if there a signal to send
			if (mSignalString != string.Empty) 
			{
				Signal.Send (mSignalString);
			}

			//we are done and our job is complete so remove ourself
			Destroy (this);
		}
	}


	public static ObjectMover MoveObject(GameObject objectMoving, MoveType moveType, Vector3 destination, float speed, string signalString = "", float deviation = 0.05f)
	{
		ObjectMover newMover = MoveObjectInternal(objectMoving, moveType, speed, signalString);
		newMover.SetDeviation(deviation);
		newMover.mDestination = destination;

		return newMover;
	}

	public static ObjectMover MoveObject(GameObject objectMoving, MoveType moveType, GameObject destinationObject, float speed, string signalString = "", float deviation = 0.05f)
	{
		ObjectMover newMover = MoveObjectInternal(objectMoving, moveType, speed, signalString);
		newMover.SetDeviation(deviation);
		newMover.mDestinationObject = destinationObject;
		newMover.mObjectMove = true;

		return newMover;
	}

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so for that frame the old and the new
	/// mover can both be attached.
	/// </summary>
	private static ObjectMover MoveObjectInternal(GameObject objectMoving, MoveType moveType, float speed, string signalString)
	{
		ObjectMover existingComponent = objectMoving.GetComponent<ObjectMover>();

		if (existingComponent != null) 
		{
			Destroy (existingComponent);
		}

		ObjectMover newMover = objectMoving.AddComponent<ObjectMover>();
		newMover.mMoveType = moveType;
		newMover.mSignalString = signalString;
		newMover.mSpeed = speed;

		return newMover;
	}

	public void SetDeviation(float deviation)
	{
		mDeviation = deviation;
	}

	public void UpdateMoveSpeed(float updatedMoveSpeed)
	{
		mSpeed = updatedMoveSpeed;
	}

	public void RemoveComponent()
	{
		Destroy(this);
	}

	private bool CloseEnough(Vector3 i_posL, Vector3 i_posR)
	{
		float dist = Vector3.Distance(i_posL, i_posR);
		return (dist < 0.0001f);
	}
}
