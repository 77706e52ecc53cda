using UnityEngine;

public class LookAt : MonoBehaviour
{
	private Quaternion mLookDirection;

	private float mSpeed;
	private string mSignalString;

	//Real basic look at.  You can only have one per game object.  If you attempt to add an additional it will remove the original.
	//No middle point look at means if the gameobject is behind the player you are going to get noodled.
	public void Update ()
	{
		if (CompareQuaternionsNoSign(this.gameObject.transform.rotation, mLookDirection) == false)
		{
			Camera.main.transform.rotation = Quaternion.Lerp(this.gameObject.transform.rotation, mLookDirection, Time.deltaTime * mSpeed);
		}
		else
		{
			// The default empty string means no signal is sent.
			if (mSignalString != string.Empty)
			{
				Signal.Send(mSignalString);
			}

			// The component removes itself once it has finished.
			Destroy(this);
		}
	}

	//A method to kill it early if need be
	public void Remove()
	{
		Destroy(this);
	}

	/// <summary>
	/// Replaces any existing LookAt on the object. Destroy takes effect only at the end of the
	/// frame.
	/// </summary>
	public static LookAt LookAtObject(GameObject looking, Quaternion lookDirection, float speed, string signalString = "")
	{
		LookAt existingComponent = looking.GetComponent<LookAt>();

		if (existingComponent != null) 
		{
			Destroy (existingComponent);
		}

		//add the component and set the properties
		LookAt newMover = looking.AddComponent<LookAt>();
		newMover.mLookDirection = lookDirection;
		newMover.mSpeed = speed;
		newMover.mSignalString = signalString;

		return newMover;
	}

	//different "rotations" can be valid.  Quaternion doesn't know this.
	//This doesn't capture all situations, but it will catch some situations unit returns false.
	static float FLOATPRECISION = 0.0001f;
	/// <summary>
	/// Compares the absolute value of each component, ignoring sign. It returns false only when lhs
	/// exceeds rhs by more than 0.0001.
	/// </summary>
	private bool CompareQuaternionsNoSign(Quaternion i_lhs, Quaternion i_rhs)
	{
		float value = Mathf.Abs(i_lhs.x) - Mathf.Abs(i_rhs.x);
		if(value > FLOATPRECISION)
		{
			return false;
		}

		value = Mathf.Abs(i_lhs.y) - Mathf.Abs(i_rhs.y);
		if(value > FLOATPRECISION)
		{
			return false;
		}

		value = Mathf.Abs(i_lhs.z) - Mathf.Abs(i_rhs.z);
		if(value > FLOATPRECISION)
		{
			return false;
		}

		value = Mathf.Abs(i_lhs.w) - Mathf.Abs(i_rhs.w);
		if(value > FLOATPRECISION)
		{
			return false;
		}

		return true;
	}
}
