using UnityEngine;
using System.Collections;

public class MainCamera : MonoBehaviour {
    public LerpComplete mLerpComplete;
    public MoveComplete mMoveComplete;
    public LookAtComplete mLookAtComplete;

    private Quaternion mLookAtDestination;
    private bool mLookAt;
    private float mLookAtSpeed;

    private float mDesiredFieldOfView;
    private float mFieldOfViewChange;

    private float mLaneX;
    private float mLaneChangeSpeed;
    private float mAscensionTime;
    public float mCameraLerpSpeed = 1.0f;
    public float mAboveTopLevel = 5.0f;
    private Vector3 mDestination = Vector3.zero;

    private bool mShake;

    public delegate void LerpComplete();
    public delegate void LookAtComplete();
    public delegate void MoveComplete();

    void Start() {
        mDesiredFieldOfView = Camera.main.fieldOfView;
    }

    /// <summary>
    /// Removes legacy movement and rotation components
    /// </summary>
    public void RemoveMoverComponents(){
        ObjectMover camObjMover = GetComponent<ObjectMover>();
        if (camObjMover != null) {
            Destroy(camObjMover);
        }
        mShake = false;
    }

    /// <summary>
    /// Turns the main camera towards the starting position
    /// </summary>
    public void TurnToFace(Quaternion destination, float turnSpeed, LookAtComplete callback){
        mLookAtDestination = destination;
        mLookAtComplete = callback;
        mLookAt = true;
        mLookAtSpeed = turnSpeed;
    }

    /// <summary>
    /// Changes the field of view of the camera over a specific duration
    /// </summary>
    public void ChangeFieldOfView(int desiredFieldOfView, float duration){
        float currentFieldOfView = Camera.main.fieldOfView;
        float change = desiredFieldOfView - currentFieldOfView;
        // The change per second, so the whole change takes the duration; a duration of 0 snaps.
        mFieldOfViewChange = change / duration;
        mDesiredFieldOfView = desiredFieldOfView;
    }

    /// <summary>
    /// Changes the camera lanes
    /// </summary>
    public void ChangeLanes(float x, float speed){
        mDestination.x = x;
        mLaneX = x;
        mLaneChangeSpeed = speed;
    }

	public void Update () {
        // Lerp towards looking at position
        if (mLookAt && gameObject.transform.rotation != mLookAtDestination) {
            Camera.main.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, mLookAtDestination, Time.deltaTime * mLookAtSpeed);
        }
        else if (mLookAt && gameObject.transform.rotation == mLookAtDestination) {
            mLookAt = false;
            if (mLookAtComplete != null) {
                mLookAtComplete();
                // Returning here skips the FOV and lane updates for the frame on which the
                // callback runs.
                return;
            }
        }

        // Change FOV
        if (mDesiredFieldOfView != Camera.main.fieldOfView ) {
            // Snaps once this frame's step reaches the remaining gap, rising or falling.
            float step = mFieldOfViewChange * Time.deltaTime;
            if (Mathf.Abs(step) >= Mathf.Abs(mDesiredFieldOfView - Camera.main.fieldOfView)) {
                Camera.main.fieldOfView = mDesiredFieldOfView;
            }
            else {
                Camera.main.fieldOfView += step;
            }
        }

        // Change lanes
        if (Camera.main.transform.position.x != mLaneX) {
            float difference = mLaneX - Camera.main.transform.position.x;
            Vector3 position = Camera.main.transform.position;
            // Moves a fraction of the remaining gap each frame, easing out without ever landing
            // exactly on mLaneX.
            position.x += difference * mLaneChangeSpeed * Time.deltaTime;
            Camera.main.transform.position = position;
        }
	}

    /// <summary>
    /// A wrapper function to increase movement of the camera
    /// </summary>
    public void Fall() {
        GetComponent<ObjectMover>().UpdateMoveSpeed(20);
    }

    /// <summary>
    /// Stops the camera from looking at
    /// </summary>
    public void StopLookAt(){
        mLookAt = false;
    }

    /// <summary>
    /// Determines whether or not the object is on the screen based on the
    /// cameras field of view
    /// </summary>
    public bool OnScreen(Vector3 position, float extendsX = 0.0f, float extendsY = 0.0f){
        Vector3 lowerLeft = position;
        lowerLeft.x -= extendsX;
        lowerLeft.y -= extendsY;
        Vector3 topRight = position;
        topRight.x += extendsX;
        topRight.y += extendsY;
        Vector3 viewLowerLeft = Camera.main.WorldToViewportPoint(lowerLeft);
        Vector3 viewTopRight = Camera.main.WorldToViewportPoint(topRight);
        // The box counts as visible if any part overlaps the 0..1 viewport range on both axes.
        if(viewTopRight.x < 0.0f || viewTopRight.y < 0.0f || viewLowerLeft.x > 1.0f || viewLowerLeft.y > 1.0f) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Determines whether or not the object is below the screen based on the
    /// viewport position and an optional extend parameter
    /// </summary>
    public bool BelowScreen(Vector3 position, float extendsY = 0.0f){
        Vector3 lowerLeft = position;
        lowerLeft.y -= extendsY;
        Vector3 topRight = position;
        topRight.y += extendsY;
        Vector3 viewLowerLeft = Camera.main.WorldToViewportPoint(lowerLeft);
        Vector3 viewTopRight = Camera.main.WorldToViewportPoint(topRight);
        if (viewTopRight.y < 0.0f || viewLowerLeft.y > 1.0f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets mShake to true and starts a coroutine with the given duration and
    /// magnitude
    /// </summary>
    public void ShakeCamera(float duration, float magnitude) {
        mShake = true;
        StartCoroutine(this.Shake(duration, magnitude));
    }

    /// <summary>
    /// Stops camera from shaking
    /// </summary>
    public void StopShake() {
        mShake = false;
    }

    /// <summary>
    /// While mShake is true, the camera will move with the given duration and
    /// magnitude
    /// </summary>
    private IEnumerator Shake(float duration, float magnitude) {
        float elapsed = 0.0f;
        // Only the offset is replaced each frame, so camera moves made during the shake are kept.
        Vector3 offset = Vector3.zero;

        while (elapsed < duration) {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // Full magnitude for the first 75% of the duration, then a linear fade to zero; at
            // 87.5% the damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            float x = UnityEngine.Random.value * 2.0f - 1.0f;
            float y = UnityEngine.Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;
            Camera.main.transform.position += new Vector3(x, y, 0.0f) - offset;
            offset = new Vector3(x, y, 0.0f);

            if (!mShake) {
                // Stopping early takes the last offset off as well.
                Camera.main.transform.position -= offset;
                yield break;
            }
            yield return null;
        }
        mShake = false;
        Camera.main.transform.position -= offset;
    }
}
