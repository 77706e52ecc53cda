/*
 * Drives the octopus during the Plinko fall. Device tilt pushes it sideways, and each physics step
 * caps its vertical speed and z rotation. Hitting a PlinkoCollider plays a reaction animation, a
 * sound and a voice clip, and may add a random sideways bounce. Touching the ground, or falling
 * below mEndDistance, sends HitBottom. Two flags are set when a reach or reaction animation
 * starts; Signal callbacks clear them and remove their own listeners.
 */
using UnityEngine;

public class OctopusCollisionWithGround : MonoBehaviour
{
    #region Members
    public Animator mAnimatorPlinko;

    private Rigidbody mRigidbody;

    /// <summary>
    /// Cap on the magnitude of vertical speed, applied by ClampDownwardSpeed.
    /// </summary>
    [SerializeField]
    private float mMaxDownwardVelocity;

    [SerializeField]
    private float mEndDistance;

    [SerializeField]
    private float mMovementMultiplyer;

    /// <summary>
    /// Allowed tilt in degrees on either side of upright.
    /// </summary>
    [SerializeField]
    private float mRotationLimitZ;

    [SerializeField]
    private float mBouncePow;

    /// <summary>
    /// Largest angle in degrees between the contact normal and the body's up that still causes a
    /// bounce.
    /// </summary>
    [SerializeField]
    private float mBounceAng;

    /// <summary>
    /// The Animator's ReactionIndex numbers the reaction animations from 1 up to this value.
    /// </summary>
    [SerializeField]
    private int mNumberAnimations;

    /// <summary>
    /// Each flag is true while its animation plays. While either is set, Collision starts no new
    /// reaction.
    /// </summary>
    private bool mReaching;
    private bool mReacting;

    string mAudioColliderKey = "OctopusHitBuilding";
    string mAudioGroundKey = "OctopusHitBuilding";
    #endregion

    #region  Unity Functions

    // Use this for initialization
    private void Start()
    {
        if (mRigidbody == null)
        {
            mRigidbody = GetComponent<Rigidbody>();
        }

        // Starts the body from rest, dropping any velocity it still had.
        mRigidbody.velocity = Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (mRigidbody == null)
        {
            mRigidbody = GetComponent<Rigidbody>();
        }

        // Only the x component of the accelerometer is used. It is scaled by mMovementMultiplyer
        // and applied as an acceleration, so the body's mass does not change the result.
        if (Input.acceleration.x != 0)
        {
            Vector3 acceleration = new Vector3(Input.acceleration.x, 0, 0) * mMovementMultiplyer;
            mRigidbody.AddForce(acceleration, ForceMode.Acceleration);
        }

        ClampDownwardSpeed();

        // Rotation limit
        if (mRigidbody.transform.localRotation.eulerAngles.z > mRotationLimitZ)
        {
            // Unity reports z in the range 0 to 360, so an allowed tilt is either at most
            // mRotationLimitZ or at least 360 minus it. With a limit of 30, z=100 clamps to 30 and
            // z=200 clamps to 330. The new rotation zeroes x and y and is set in world space.
            if (mRigidbody.transform.localRotation.eulerAngles.z < (360 - mRotationLimitZ))
            {
                // angle needs to be clamped. Force clamping.
                Vector3 euler = mRigidbody.transform.localRotation.eulerAngles;
                if (euler.z > 180)
                {
                    euler.z = (360 - mRotationLimitZ);
                }
                else
                {
                    euler.z = mRotationLimitZ;
                }
                mRigidbody.transform.rotation = Quaternion.Euler(0,
                                                                0,
                                                                euler.z);
            }
        }
    }

    private void Update()
    {
        // Sent on every frame while below the threshold, so listeners can receive it many times.
        if (transform.position.y < mEndDistance)
        {
            Signal.Send("HitBottom");
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<PlinkoCollider>() != null)
        {
            Collision();
            AudioManager.Instance.PlayEffect(3,
                                             mAudioColliderKey);
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.plinkoCollision, 0f);

            if (mRigidbody == null)
            {
                mRigidbody = GetComponent<Rigidbody>();
            }

            // Only the first contact's normal is tested. Random.Range(0,2) returns 0 or 1, so the
            // impulse along the body's right points either way with equal odds.
            Vector3 normal = collision.contacts[0].normal;
            float angle = Vector3.Angle(normal,
                                        mRigidbody.transform.up);
            if (angle < mBounceAng)
            {
                float pow = mBouncePow;
                int rnd = UnityEngine.Random.Range(0,2);
                if (rnd == 0)
                {
                    pow *= -1.0f;
                }
                mRigidbody.AddForce(mRigidbody.transform.right * pow,
                                    ForceMode.Impulse);
            }
        }
        else if (collision.gameObject.tag == "Ground")
        {
            Signal.Send("HitBottom");
            AudioManager.Instance.PlayEffect(3,
                                             mAudioGroundKey);
        }
    }

    private void OnTriggerEnter(Collider i_collider)
    {
    }
    #endregion

    public Rigidbody GetRigidbody()
    {
        return mRigidbody;
    }

    /// <summary>
    /// Clears both animation flags so Collision can start reactions again.
    /// </summary>
    public void OnEnter()
    {
        mReaching = false;
        mReacting = false;
    }

    private void ClampDownwardSpeed()
    {
        Vector3 vel = mRigidbody.velocity;
        // Checks speed in either direction and caps it in the direction it has, so a fast upward
        // bounce is limited, not turned into a fall.
        if (Mathf.Abs(vel.y) > mMaxDownwardVelocity)
        {
            // For example, with a cap of 10 a vel.y of -15 becomes -10.
            vel.y = Mathf.Sign(vel.y) * mMaxDownwardVelocity;
            mRigidbody.velocity = vel;
        }
    }

    /// <summary>
    /// Subscribes before setting the Animator bool. AnimationReachDone later clears both reach
    /// bools and removes the listener.
    /// </summary>
    private void GrabMoney(Vector3 i_position)
    {
        mReaching = true;
        Signal.AddListener("AnimationReachDone",
                            AnimationReachDone);
        if (i_position.x > transform.position.x)
        {
            mAnimatorPlinko.SetBool("ReachRight",
                                    true);
        }
        else
        {
            mAnimatorPlinko.SetBool("ReachLeft",
                                    true);
        }
    }

    private void Collision()
    {
        // The flag checks also stop the CollisionDone listener from being added a second time.
        if (mAnimatorPlinko != null && (mReacting==false) && (mReaching == false))
        {
            Signal.AddListener("CollisionDone",
                                AnimationDone);
            // Integer Random.Range excludes its upper bound, so the +1 lets mNumberAnimations be
            // picked. A value of 3 gives 1, 2 or 3.
            int rnd = UnityEngine.Random.Range(1, mNumberAnimations+1);
            mAnimatorPlinko.SetInteger("ReactionIndex",
                                       rnd);
            mReacting = true;
        }
    }

    private void AnimationReachDone()
    {
        Signal.RemoveListener("AnimationReachDone",
                                AnimationReachDone);
        mAnimatorPlinko.SetBool("ReachRight",
                                false);
        mAnimatorPlinko.SetBool("ReachLeft",
                                false);
        mReaching = false;
    }
    private void AnimationDone()
    {
        Signal.RemoveListener("CollisionDone",
                                AnimationDone);
        // Sets ReactionIndex back to 0, which lies outside the 1 to mNumberAnimations range that
        // Collision picks from.
        mAnimatorPlinko.SetInteger("ReactionIndex",
                                        0);
        mReacting = false;
    }
}
