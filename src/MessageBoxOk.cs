/*
 * Two types are defined here. LevelSendData holds a level result, a list of disabled enemy names
 * and five attempt counters that start at 1. MessageBoxOk drives a Unity UI dialog: its setters
 * fill the header, message and background images, toggle the OK button, and add OK click
 * listeners, which pile up until UnAssignCallback clears them.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSendData
{
	public bool mLevelResult;
	/// <summary>
	/// Five slots, each set to 1 by the constructor rather than left at 0.
	/// </summary>
	public int[] mLevelAttempts = new int[5];
	public System.Collections.Generic.List<string> mEnemiesDisabled = new System.Collections.Generic.List<string>();
	public LevelSendData()
	{
		for (int i = 0; i < mLevelAttempts.Length; i++)
		{
			mLevelAttempts[i] = 1;
		}
	}
}

public class MessageBoxOk : MonoBehaviour
{
    public delegate void MessageBoxCallback();

    public Image mImageMainBackground;
    public Image mImageTextBackground;
    public Text mTextHeader;
    public Text mTextMessage;
    public Button mButtonOK;

    public void SetActiveOKButton(bool i_value)
    {
        mButtonOK.interactable = i_value;
    }

    public void SetActive(bool i_value)
    {
        gameObject.SetActive(i_value);
    }

    public void SetHeaderText(string i_text)
    {
        mTextHeader.text = i_text;
    }

    public void SetMessageText(string i_text)
    {
        mTextMessage.text = i_text;
    }

    public void SetBackGroundSprite(Sprite i_sprite)
    {
        mImageMainBackground.sprite = i_sprite;
    }

    public void SetBackGroundTextSprite(Sprite i_sprite)
    {
        mImageTextBackground.sprite = i_sprite;
    }

    public void AssignOKCallback(MessageBoxCallback i_callback)
    {
        // Each call adds another listener. Calling it twice without UnAssignCallback makes one
        // click run both callbacks.
        mButtonOK.onClick.AddListener(() => { i_callback(); });
    }

    public virtual void UnAssignCallback()
    {
        // Clears every runtime OK listener, including those a subclass adds in Start.
        mButtonOK.onClick.RemoveAllListeners();
    }
}
