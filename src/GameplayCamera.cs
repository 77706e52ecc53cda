using UnityEngine;


public class GameplayCamera : MonoBehaviour {
    private Vector3 mDesiredLocation;
    private Vector3 mLookAtLocation;
    [SerializeField]
    private float mMovementSpeed;
    [SerializeField]
    private float mMovementMOE;
    [SerializeField]
    private float mRotationSpeed;
    [SerializeField]
    private float mRotationMOE;
    private bool mUpdateMove;
    private bool mUpdateRotation;
    private bool mActive;

    void FixedUpdate () {
        if (mActive) {
            if (mUpdateRotation) {
                UpdateRotation();
            }
            if (mUpdateMove) {
                UpdateMovement();
            }
        }
    }

    /// <summary>
    /// Toggles the gameplay camera's active state
    /// </summary>
    public bool Active{
        set {
            mActive = value;
        }
    }

    /// <summary>
    /// Sets the desired location the camera is to be moved to
    /// </summary>
    public void DesiredLocation(Vector3 i_pos){
        mDesiredLocation = i_pos;
        mUpdateMove = true;
    }

    /// <summary>
    /// Sets the desired location the camera is to be look at
    /// </summary>
    public void LookAtLocation(Vector3 i_pos) {
        mLookAtLocation = i_pos;
        mUpdateRotation = true;
    }

    /// <summary>
    /// Updates the movement of the gameplay camera
    /// </summary>
    private void UpdateMovement(){
        Vector3 directional = mDesiredLocation - this.transform.position;
        // Inside mMovementMOE the camera snaps to the target and stops, which prevents endless
        // creeping.
        if (directional.magnitude < mMovementMOE) {
            this.transform.position = mDesiredLocation;
            mUpdateMove = false;
            return;
        }
        directional.Normalize();
        // The step is mMovementSpeed along the direction, lerped by fixedDeltaTime, so each tick
        // moves speed times fixedDeltaTime, e.g. 10 × 0.02 = 0.2 units.
        directional = this.transform.position + (directional * mMovementSpeed);
        this.transform.position = Vector3.Lerp(this.transform.position, directional, Time.fixedDeltaTime);
    }

    /// <summary>
    /// Updates the roation of the gameplay camera
    /// </summary>
    private void UpdateRotation(){
        Vector3 directional = mLookAtLocation - this.transform.position;
        // Height is flattened so the camera only yaws and never pitches toward the target.
        directional.y = 0;
        Vector3 forward = this.transform.forward;
        float angle = Vector3.Angle(forward, directional);
        if (angle < mRotationMOE) {
            this.transform.rotation = Quaternion.LookRotation(directional);
            mUpdateRotation = false;
            return;
        }
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(directional), Time.fixedDeltaTime);
    }

	
}
