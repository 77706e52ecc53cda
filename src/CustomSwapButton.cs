/*
 * Switches a swap button's look between the locked, purchase, equip and equipped states by
 * swapping sprites and toggling a check mark and the label text. Start records the button image's
 * resting position and a pressed position 5 units lower.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomSwapButton : MonoBehaviour {

	[System.Serializable]
	public enum SwapButtonState
	{
		Locked,
		Equipped,
		Equip,
		Purchase,
	}

	public Button mButton;

	public Image mImageBtn;
	public Image mImageBase;
	public Image mImageCheck;

	public Sprite mSpriteBtnLocked;
	public Sprite mSpriteBaseLocked;
	public Sprite mSpriteBtnEquip;
	public Sprite mSpriteBaseEquip;
	public Sprite mSpriteBtnBuy;
	public Sprite mSpriteBaseBuy;

	public Text mTextBtn;

	private Vector2 mPosNormal;
	private Vector2 mPosPress;
	/// <summary>
	/// The last state passed to ChangeBtnState.
	/// </summary>
	private SwapButtonState mState;

	// Use this for initialization
	void Start () 
	{
		mPosNormal = mImageBtn.rectTransform.anchoredPosition;
		mPosPress = mPosNormal;
		mPosPress.y -= 5;

	}

	public Button GetButton
	{
		get { 
			return mButton;
		}
	}

	public string ButtonText
	{
		set 
		{
			mTextBtn.text = value;
		}
	}

	public void ChangeBtnState(SwapButtonState i_state)
	{
		mState = i_state;

		// Locked and Purchase show the label and no check mark; Equip and Equipped share the equip
		// sprites and hide the label, and only Equipped shows the check mark.
		switch (mState)
		{
		case SwapButtonState.Locked:
			mImageBtn.sprite = mSpriteBtnLocked;
			mImageBase.sprite = mSpriteBaseLocked;
			mImageCheck.enabled = false;
			mTextBtn.enabled = true;
			break;
		case SwapButtonState.Purchase:
			mImageBtn.sprite = mSpriteBtnBuy;
			mImageBase.sprite = mSpriteBaseBuy;
			mImageCheck.enabled = false;
			mTextBtn.enabled = true;
			break;

		case SwapButtonState.Equip:
			mImageBtn.sprite = mSpriteBtnEquip;
			mImageBase.sprite = mSpriteBaseEquip;
			mImageCheck.enabled = false;
			mTextBtn.enabled = false;
			break;
		case SwapButtonState.Equipped:
			mImageBtn.sprite = mSpriteBtnEquip;
			mImageBase.sprite = mSpriteBaseEquip;
			mImageCheck.enabled = true;
			mTextBtn.enabled = false;
			break;

		default:
			break;
		}
	}
}
