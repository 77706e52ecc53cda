/*
 * Fades the attached light's color toward black at mDimRate per second once DimLight is called,
 * and Reset restores the color read at Start.
 */
using UnityEngine;

[RequireComponent (typeof (Light))]
public class LightDimmer : MonoBehaviour
{
	private Light mLight;
	[SerializeField]
	private float mDimRate;

	//colors are from 0 - 1
	private float mInitValueRed;
	private float mInitValueGreen;
	private float mInitValueBlue;

	private bool mChange;

	// Use this for initialization
	void Start () 
	{
		mLight = GetComponent<Light>();
		Color color = mLight.color;

		mInitValueRed = color.r;
		mInitValueGreen = color.g;
		mInitValueBlue = color.b;
	}

	void LateUpdate ()
	{
		if(mChange == true)
		{
			Dim();
		}
	}

	/// <summary>
	/// Reset does not clear mChange, so a light that is still dimming keeps fading from the
	/// restored color.
	/// </summary>
	public void Reset()
	{
		Color color = new Color(mInitValueRed, mInitValueGreen, mInitValueBlue);
		mLight.color = color;
	}

	public void DimLight()
	{
		mChange = true;
	}

	private void Dim()
	{
		float decrease = mDimRate * Time.deltaTime;
		Color color = mLight.color;

		// A channel above zero can go negative by one step; it is clamped to zero only on the next
		// call.
		if(color.r > 0)
		{
			color.r -= decrease;
		}
		else
		{
			color.r = 0f;
		}

		if(color.g > 0)
		{
			color.g -= decrease;
		}
		else
		{
			color.g = 0f;
		}

		if(color.b > 0)
		{
			color.b -= decrease;
		}
		else
		{
			color.b = 0f;
		}
		mLight.color = color;

		if(color.r == 0 && color.g == 0 && color.b == 0)
		{
			mChange = false;
		}
	}
}
