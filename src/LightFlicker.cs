using System;
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
	private Light mLight = null;
	private float mTime = 0.0F;
	private float mWait = 0.0F;

	// Use this for initialization
	void Start ()
	{
		mLight = GetComponent<Light>();
		// The interval is chosen once, between 0.5 and 1.5 seconds. The light toggles each time it
		// elapses, and a Light component is needed.
		mWait = UnityEngine.Random.Range(0.5f, 1.5f);
		mTime = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( (Time.time - mTime) > mWait )
		{
			mTime = Time.time;
			mLight.enabled = !mLight.enabled;
		}
	}
}
