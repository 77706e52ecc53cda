/*
 * Enemy that scratches objects entering its trigger within mDistanceToStratch on the XY plane,
 * destroying them and showing a slash effect for mWait seconds. Update hides the slash afterwards
 * and returns the rat to Idle when its disabled time ends.
 */
using UnityEngine;

public class RatEnemy : AttackingEnemy {

    public GameObject mSpit;
    public GameObject mSlash;
    public GameObject mThrowSpot;
    public float mDistanceToStratch;
    public float mSpitSpeed = 10;
    public float mSpitPower = 3000;

    private Collider mColliderData;
    private float mTime;
    [SerializeField]
    private float mWait;
    private bool mSlashOn;

    public override void Update()
    {
        base.Update();
        if (mPatron)
            return;

        Debug.DrawLine(transform.position, transform.position + transform.right * mDistanceToStratch, Color.yellow);
        Debug.DrawLine(transform.position, transform.position - transform.right * mDistanceToStratch, Color.yellow);

        if (mSlashOn && Time.time - mTime > mWait)
        {
            mSlashOn = false;
            mSlash.gameObject.SetActive(false);
        }



        if (mDisabled && mResumeAttack < Time.time)
        {
            mDisabled = false;
            mAnimation.state.ClearTrack(0);
            mAnimation.state.SetAnimation(0, "Idle", true);
        }
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if (mDisabled)
            return;
        mColliderData = collider;

        // No scratch happens while Attack plays on track 0, but the base trigger handling still
        // runs.
        if (mAnimation.state.GetCurrent(0) == null || mAnimation.state.GetCurrent(0).Animation.name != "Attack")
        {
            Stratch();
            
        }

        base.OnTriggerEnter(collider);
    }

    void Stratch()
    {
        // Depth is ignored: e.g. a rat at (0,0) and an object at (1.5,0.5) with range 2 are about
        // 1.58 apart, so the object is scratched.
        Vector3 distance = mColliderData.gameObject.transform.position;
        distance.z = 0;
        Vector3 pos = transform.position;
        pos.z = 0;
        distance = distance - pos;

        if (distance.magnitude < mDistanceToStratch)
        {

            mSlashOn = true;
            

            mTime = Time.time;

            
            Vector3 newpos = (mColliderData.gameObject.transform.position);
            newpos.z = mSlash.transform.position.z;
            mSlash.transform.position = newpos;

            // A target to the right flips the slash 180 degrees about y.
            if (distance.x > 0)
            {
                mSlash.transform.rotation = Quaternion.Euler(0f,180f,0f);
            }
            else
                mSlash.transform.rotation = Quaternion.Euler(0f,0f,0f);


            mSlash.gameObject.SetActive(true);

            Destroy(mColliderData.gameObject);
        }
    }
}
