/*
 * When a collider whose parent has an Octopus enters this trigger, the main camera lerps to
 * mCameraSwapLocation and a HitBuilding signal sends that transform along with mLaneModifications.
 */
using UnityEngine;

public class RoofCollider : MonoBehaviour
{
    public GameObject mCameraSwapLocation;
    public int mLaneModifications;

    public void OnTriggerEnter(Collider collider)
    {
        if(collider.transform.parent != null && collider.transform.parent.GetComponent<Octopus>() != null)
        {
            Vector3 location = mCameraSwapLocation.transform.position;
            ObjectMover.MoveObject(Camera.main.gameObject, ObjectMover.MoveType.Lerp, location, 3.0f, string.Empty, 0.05f);
            Signal.Send<Transform, int>("HitBuilding", mCameraSwapLocation.transform, mLaneModifications);
        }
    }
}
