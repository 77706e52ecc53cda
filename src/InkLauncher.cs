/*
 * Fires ink projectiles at targets found under a screen point.
 */
using UnityEngine;

public class InkLauncher
{
	GameObject mInk;

	public InkLauncher(GameObject ink)
	{
		mInk = ink;
	}

	public bool CheckForInkHit(Vector3 position)
	{
		//Is there an ink collider in the way?
		Ray ray = Camera.main.ScreenPointToRay(position);
		// Fires at the first hit in the array that carries an InkCollider or FallOutOfSky within
		// 50 units; RaycastAll results are not sorted by distance.
		RaycastHit[] hits = Physics.RaycastAll(ray, 50f);

		for (int i = 0; i < hits.Length; ++i)
		{
			InkCollider ink = hits[i].collider.gameObject.GetComponent<InkCollider>();

			if (ink != null)
			{
				FireInk(hits[i].transform.position);
				return true;
			}

			FallOutOfSky plummet = hits[i].collider.gameObject.GetComponent<FallOutOfSky>();

			if (plummet != null)
			{
				FireInk(plummet.transform.position);
				return true;
			}
		}

		return false;
	}

	public virtual void FireInk(Vector3 target)
	{
		GameObject ink = Object.Instantiate(mInk);
		ink.transform.position = WorldManager.Instance.mGameplayFireLocation.transform.position;

		Rigidbody body = ink.GetComponent<Rigidbody>();
		// Gravity is off, so the ink flies straight from the fire location at 50 times the length
		// of the direction vector.
		body.useGravity = false;

		Vector3 dir = WorldManager.CalculateForward(WorldManager.Instance.mGameplayFireLocation.position, target);

		body.AddForce(dir * 50f, ForceMode.VelocityChange);
	}
}
