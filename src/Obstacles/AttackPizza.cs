/*
 * Obstacle physics controller that registers itself with its ActorObstacle in Awake. While active,
 * it draws a debug line of length mRadius along its right axis every physics step. Private helpers
 * test whether a pizza lies within mRadius and on its facing side.
 */
using UnityEngine;
namespace Obstacles
{
	public class AttackPizza : BaseMovementController
	{
		#region members
		[SerializeField]
		private float mSpeed;
		[SerializeField]
		private float mRadius;
		#endregion
		
		#region unity messages
		void Awake()
		{
			mActor = GetComponent<ActorObstacle>();
			// Registering in Awake works in either Awake order, because AddPhysicController
			// creates the list when it is missing.
			mActor.AddPhysicController(this);
			mActive = true;
		}
		
		public override void UpdateController()
		{
			if(mActive)
			{
				Debug.DrawLine(transform.position, transform.position + transform.right * mRadius, Color.red);
			}
		}
		#endregion
		
		#region private methods
		private bool WithInRadius(GameObject i_pizza)
		{
			float dist = Vector3.Distance(transform.position, i_pizza.transform.position);
			if(dist < mRadius)
			{
				return true;
			}
			return false;
		}
		
		private bool ForwardFacing(GameObject i_pizza)
		{
			Vector3 dirForward = transform.right;
			dirForward.z = 0;

			// The direction from this object to the pizza.
			Vector3 toPizza = i_pizza.transform.position - transform.position;
			toPizza.z = 0;
			toPizza.Normalize();

			float degrees = Vector3.Angle(dirForward, toPizza);
			// Angles under 90 degrees mean the pizza lies on the side that the right axis points
			// to, measured in the XY plane with z ignored.
			if(degrees >= 90f)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
