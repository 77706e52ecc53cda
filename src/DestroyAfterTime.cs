using UnityEngine;

public class DestroyAfterTime : MonoBehaviour 
{
    private float mDeleteTime;
    public float mDuration;

	// Use this for initialization
	void Start ()
    {
        // The deadline is fixed at Start, so changing mDuration later has no effect.
        mDeleteTime = Time.time + mDuration;
	}
	
	// Update is called once per frame
	void Update ()
    {

        if (Time.time > mDeleteTime)
        {
            Destroy(this.gameObject);
        }
	}
}
