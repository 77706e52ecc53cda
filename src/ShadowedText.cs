/*
 * Keeps a main Text and its shadow copy showing the same string and font; GetText reads only the
 * main one, and SetFont ignores null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowedText : MonoBehaviour {

    public Text mMainText;
    public Text mShadowText;

    public void SetText(string i_text)
    {
        mMainText.text = i_text;
        mShadowText.text = i_text;
    }
    public void AddText(string i_text)
    {
        mMainText.text += " " + i_text;
        mShadowText.text += " " + i_text;
    }

    public string GetText()
    {
        return mMainText.text;
    }

	public void SetFont(Font font)
	{
		if(font == null)
		{
			return;
		}

		mMainText.font = font;
		mShadowText.font = font;
	}
}
