/*
 * Spins a model about its y axis while Ineractable is true, driven by horizontal drags. A touch
 * that begins inside a vertical band of the screen arms the drag, each move sets a clamped
 * rotation velocity from the horizontal distance to the touch-down point, and FixedUpdate eases
 * the rotation toward the current angle plus that velocity. Release clears only the rate, so the
 * model keeps turning until the next accepted touch or a change of Ineractable.
 */
using UnityEngine;

public class TruckInteractable : MonoBehaviour {

    [SerializeField]
    private Transform mTransform = null;

    private Vector2 mScreenSpaceStart = Vector2.zero;

    [SerializeField]
    private float mTouchAreaMin = 0;

    [SerializeField]
    private float mTouchAreaMax = 0;

    [SerializeField]
    private float mVelocityClamp = 0;

    [SerializeField]
    private float mSpeed = 0;

    private float MOVEMENTSCALE = 0.1f;
    private float mRotationRate = 0;

    private float mDiffStart = 0;
    private float mRotationVelocity = 0;

    private bool mIneractable = false;
    private bool mTruckClicked = false;

	// Use this for initialization
	void Start () {

	}

    void FixedUpdate()
    {
        if (mIneractable)
        {
            Vector3 rot = mTransform.rotation.eulerAngles;
            rot.y += mRotationVelocity;

            // eulerAngles gives 0 to 360, so one step wraps: 350 plus a velocity of 15 gives 365,
            // stored as 5.
            if (rot.y > 360)
            {
                rot.y = rot.y - 360;
            }
            else if (rot.y < 0)
            {
                rot.y = rot.y + 360;
            }

            // The lerp covers fixedDeltaTime × mSpeed of the gap per step, e.g. 0.02 × 5 = one
            // tenth.
            mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.Euler(rot), Time.fixedDeltaTime * mSpeed);
        }
    }

    public bool Ineractable
    {
        get { return mIneractable; }
        set
        {
            mIneractable = value;
            mTruckClicked = false;
            mRotationVelocity = 0;
            mRotationRate = 0;

            if (mIneractable)
            {
                Signal.AddListener<Vector2>("TouchBegin", OnTouchDown);
                Signal.AddListener<Vector2>("TouchDownAlt", OnTouchContinue);
                Signal.AddListener<Vector2>("TouchEnd", OnTouchRelease);
            }
            else
            {
                Signal.RemoveListener<Vector2>("TouchBegin", OnTouchDown);
                Signal.RemoveListener<Vector2>("TouchDownAlt",OnTouchContinue);
                Signal.RemoveListener<Vector2>("TouchEnd", OnTouchRelease);
            }
        }
    }

    private void OnTouchDown(Vector2 i_screenPos)
    {
        if (!mTruckClicked)
        {
            mTruckClicked = WithInTouchArea(i_screenPos);

            if (mTruckClicked)
            {
                mScreenSpaceStart = i_screenPos;

                mRotationVelocity = 0;
                mRotationRate = 0;
            }
        }
    }

    private void OnTouchContinue(Vector2 i_screenPos)
    {
        if (!mTruckClicked)
        {
            return;
        }

        // Measured from the touch-down point, not the last event: start x 500, now 400 gives diff
        // 100 and rate 10, then clamped, e.g. to 5 with a clamp of 5.
        float diff = mScreenSpaceStart.x - i_screenPos.x;

        if (diff != mDiffStart)
        {
            mDiffStart = diff;
            mRotationRate = diff * MOVEMENTSCALE;

            mRotationVelocity = mRotationRate;
            mRotationVelocity = Mathf.Clamp(mRotationVelocity, -mVelocityClamp, mVelocityClamp);
        }
    }

    private void OnTouchRelease(Vector2 i_screenPos)
    {
        mTruckClicked = false;
        mRotationRate = 0;
    }

    private bool WithInTouchArea(Vector2 i_screenPos)
    {
        // Band edges are fractions of screen height: 0.2 and 0.8 on a 1000-pixel screen accept y
        // strictly between 200 and 800; x is ignored.
        float min = Screen.height * mTouchAreaMin;
        float max = Screen.height * mTouchAreaMax;

        if (i_screenPos.y > min && i_screenPos.y < max)
        {
            return true;
        }

        return false;
    }
}
