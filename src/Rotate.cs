using UnityEngine;

/// <summary>
/// Spins its object around Y while mEnable is set. Setting mReset puts the rotation back to where
/// it was at Awake and stops the spin; mReset clears itself.
/// </summary>
public class Rotate : MonoBehaviour
{
    public bool mEnable;
    public bool mReset;

    [SerializeField] private float mSpeed = 10.0f;

    private Quaternion mStartRotation;

    void Awake()
    {
        mStartRotation = this.transform.rotation;
    }

    void Update()
    {
        if (mReset == true)
        {
            mReset = false;
            mEnable = false;
            this.transform.rotation = mStartRotation;
        }
        if (mEnable == true)
        {
            this.transform.Rotate(0, mSpeed * Time.deltaTime, 0);
        }
    }
}
