/*
 * Relaunches any Pizza entering its trigger along the gameplay launcher's forward direction with
 * an upward kick, and pays out score.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BouncePizza : MonoBehaviour 
{
	#region members
	public float mForwardForce;
	public float mBounceForce;
	public int mPayout;
	#endregion
	
	#region unity messages
	private void OnTriggerEnter(Collider i_collider)
	{
		Pizza pizza = i_collider.GetComponent<Pizza>();
		if(pizza != null)
		{
			Rigidbody rigidbody = pizza.GetComponent<Rigidbody>();
			if(rigidbody != null)
			{
				// make ball end up going the forward of the launcher
				Vector3 newForce = WorldManager.Instance.mGameplayLauncher.transform.forward;
				// Zeroing the velocity first makes the result independent of the incoming motion.
				// VelocityChange then sets the forward speed directly, while the upward Impulse is
				// divided by the body's mass.
				rigidbody.velocity = Vector3.zero;
				
				newForce *= mForwardForce;
				rigidbody.AddForce(newForce, ForceMode.VelocityChange);
				rigidbody.AddForce(0, mBounceForce, 0, ForceMode.Impulse);
				
				
				// Score is sent only when the pizza has a Rigidbody.
				Signal.Send<int>("AddScore", mPayout);
				Signal.Send<Vector3, int>("PlusScore", transform.position, mPayout);
			}
		}
	}
	#endregion
}
