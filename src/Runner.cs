/*
 * Moves a runner between three lanes with horizontal swipes and keeps the main camera following
 * it. Instantiate enables the collider and subscribes to touch signals. UnInstantiate unsubscribes
 * and resets the lane to the middle one. A swipe picks a lane whose target x comes from the
 * matching window on the first active floor, and Update eases the position toward that x.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
    public Animation mAnimator;
    public Collider mCollider;
    public float mLaneChangeSpeed = 2.0f;
    public float mSlideTolerance = 50.0f;
    public float mLaneChangeMultiplyer = 0.5f;

    private float mDesiredX;

    /// <summary>
    /// Lane index from 0 to 2, starting in the middle.
    /// </summary>
    private int mCurrentLane = 1;
    private Vector2 mTouchBegin;

    #region Properties
    public float DesiredX
    {
        get { return mDesiredX; }
        set { mDesiredX = value; }
    }

    public int CurrentLane
    {
        get { return mCurrentLane; }
        set { mCurrentLane = value; }
    }
    #endregion

    public void Instantiate()
    {
        mCollider.enabled = true;
        SetXPosition(mDesiredX);

        Signal.AddListener<Vector2>("TouchBegin", TouchDown);
        Signal.AddListener<Vector2>("TouchEnd", TouchEnd);
    }

    public void UnInstantiate()
    {
        Signal.RemoveListener<Vector2>("TouchBegin", TouchDown);
        Signal.RemoveListener<Vector2>("TouchEnd", TouchEnd);
        mCurrentLane = 1;
        MoveCamera();
    }
    // Update is called once per frame

    void Update()
    {
        MoveCamera();
        if (transform.position.x != mDesiredX)
        {
            float gap = mDesiredX - transform.position.x;
            // Moves a fraction of the remaining gap each frame. A gap of 4 with deltaTime 0.02 and
            // speed 2 moves 0.16, so the motion slows as it nears the target.
            float x = transform.position.x + (gap * Time.deltaTime * mLaneChangeSpeed);
            SetXPosition(x);
        }
    }

    public void StartFallAnimation()
    {
        mAnimator.Play("anim_octopie_fallStart_01");
        FallAnimation();
    }

    private void FallAnimation()
    {
        mAnimator.PlayQueued("anim_octopie_fall_01");
    }
    
    public void SetXPosition(float x)
    {
        Vector3 pos = transform.position;
        pos.x = x;
        transform.position = pos;
    }
    private void TouchDown(Vector2 start)
    {
        mTouchBegin = start;
    }
    private void TouchEnd(Vector2 end)
    {
        Vector3 delta = (end - mTouchBegin);

        // A swipe to the right longer than mSlideTolerance lowers the lane index, and one to the
        // left raises it. Shorter swipes keep the current lane.
        if (delta.x > mSlideTolerance)
        {
            mCurrentLane--;
        }
        else if (delta.x < -mSlideTolerance)
        {
            mCurrentLane++;
        }

        mCurrentLane = Mathf.Clamp(mCurrentLane, 0, 2);
        mDesiredX = WorldManager.Instance.mLevelManager.ActiveFloors[0].Windows[mCurrentLane].transform.position.x;

        MoveCamera();
    }

    /// <summary>
    /// Passes the current x to MainCamera but the target x to the camera's ObjectMover, if it has
    /// one.
    /// </summary>
    void MoveCamera()
    {
        Camera.main.GetComponent<MainCamera>().ChangeLanes(transform.position.x, mLaneChangeSpeed);
        ObjectMover mover = Camera.main.GetComponent<ObjectMover>();
        if (mover != null)
        {
            Vector3 dest = mover.Destination;
            dest.x = DesiredX;
            mover.Destination = dest;
        }
    }
}
