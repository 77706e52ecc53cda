/*
 * Shows a flash image, holds it for mFlashWhiteDuration seconds, then fades its alpha to zero,
 * hides it and resets the alpha for the next flash.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour 
{
	public Image mFlashPrefab;

	public float mFlashWhiteDuration = 0.5f;
	public float mFlashDuration = 2.0f;

	float mFadeTime;

	public void FireFlash()
	{
		mFlashPrefab.gameObject.SetActive(true);		
		mFadeTime = Time.time + mFlashWhiteDuration;
	}

	public void Update()
	{
		if(mFlashPrefab.gameObject.activeSelf)
		{
			UpdateFlash();
		}
	}
	
	void UpdateFlash ()
	{
		if(Time.time >= mFadeTime)
		{
			Color temp = mFlashPrefab.color;
			// With mFlashDuration 2, alpha falls by about 0.5 per second, so a full fade takes two
			// seconds.
			temp.a -= Time.deltaTime / mFlashDuration;		
			mFlashPrefab.color = temp;
			
			if(temp.a <= 0.0f)
			{
				mFlashPrefab.gameObject.SetActive(false);				

				temp.a = 1.0f;
				mFlashPrefab.color = temp;					
			}
		}
	}
}
