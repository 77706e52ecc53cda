/*
 * Jitters the object between three x positions at a random interval: its start point, 0.25 to the
 * right and 0.25 to the left.
 */
using UnityEngine;

public class RaveParty : MonoBehaviour
{
    float mRate;
    float mTime;
    Vector3[] mPositions;

    // Use this for initialization
    void Start ()
    {
        // Each object gets its own interval, from a quarter to half a second, so several of them
        // do not move in step.
        mRate = Random.Range(0.25f, 0.5f);
        mTime = Time.time;

        mPositions = new Vector3[3];
        Vector3 position = transform.position;
        mPositions[0] = position;
        position.x += 0.25f;
        mPositions[1] = position;
        position.x -= 0.5f;
        mPositions[2] = position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.time - mTime > mRate)
        {
            mTime = Time.time;
            // The integer Random.Range excludes 101, so 0 to 100 modulo 3 gives an index of 0 to
            // 2; 0 and 1 each come up 34 times in 101, and 2 comes up 33 times.
            int i = Random.Range(0, 101) % 3;
            transform.position = mPositions[i];
        }
    }
}
