/*
 * Moves its object up to a set height above where it started, or back down to that start height,
 * at mMovementSpeed per second. MoveUp and MoveDown give the command, and Update steps the
 * transform each frame and snaps it to the exact end once it passes.
 */
using UnityEngine;

public class LiftObject : MonoBehaviour
{
    public float mMovePosition;
    public float mMovementSpeed;

    private float mStartY;
    private bool mMoveUp;
    private bool mMoveDown;
	// Use this for initialization
	void Start () 
    {
        mStartY = this.transform.position.y;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (mMoveUp == true)
        {
            float movement = 0.0f;
            // The end check runs before the step, so the object overshoots by up to one frame's
            // movement and is snapped back on the next frame.
            if (mStartY + mMovePosition < this.transform.position.y)
            {
                mMoveUp = false;

                Vector3 position = this.transform.position;
                position.y = mStartY + mMovePosition;
                this.transform.position = position;
            }
            else
            {
                movement = mMovementSpeed * Time.deltaTime; 
                this.transform.Translate(0, movement, 0);
            }
        }
        else if (mMoveDown == true)
        {
            float movement = 0.0f;
            if (this.transform.position.y < mStartY)
            {
                mMoveDown = false;

                Vector3 position = this.transform.position;
                position.y = mStartY;
                this.transform.position = position;
            }
            else
            {
                movement = -mMovementSpeed * Time.deltaTime;
                this.transform.Translate(0, movement, 0);
            }
        }
	}

    /// <summary>
    /// MoveUp and MoveDown each clear the other flag, so the latest call wins and can reverse a
    /// lift that is still travelling.
    /// </summary>
    public void MoveUp()
    {
        mMoveUp = true;
        mMoveDown = false;
    }
    public void MoveDown()
    {
        mMoveDown = true;
        mMoveUp = false;
    }
}
