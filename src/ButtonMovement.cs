/*
 * Moves an image down by mDownMovement while its button is held, and back to the position recorded
 * in Start on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMovement : MonoBehaviour 
{
	public Image mImage;
	public float mDownMovement;

	private Vector2 mPosNormal;
	private Vector2 mPosPressed;

	// Use this for initialization
	void Start () 
	{
		mPosNormal = mImage.rectTransform.anchoredPosition;
		mPosPressed = mPosNormal;
		mPosPressed.y -= mDownMovement;

	}

	public void ButtonDown()
	{
		mImage.rectTransform.anchoredPosition = mPosPressed;
	}

	public void ButtonUp()
	{
		mImage.rectTransform.anchoredPosition = mPosNormal;
	}


}
