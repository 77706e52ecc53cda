/*
 * Records the truck's position and local rotation and the scissor lift's position in Start, and
 * Reset puts all three back; a Reset before Start writes default values instead.
 */
using UnityEngine;

public class Truck : MonoBehaviour {

    public TruckWearableManager mWearableManager;

    public Transform mScissorLift;

    private Vector3 mScissorLiftPosition;
    private Vector3 mTruckPosition;
    private Quaternion mTruckRotation;

	// Use this for initialization
	public void Start () {
        mScissorLiftPosition    = mScissorLift.transform.position;
        mTruckPosition          = transform.position;
        mTruckRotation          = transform.localRotation;
	}
    
    public void Reset()
    {
        transform.position          = mTruckPosition;
        transform.localRotation     = mTruckRotation;
        mScissorLift.position = mScissorLiftPosition;
    }
}
