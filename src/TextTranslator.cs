/*
 * Replaces a Text's content with its translation, using the text itself as the Translator key, and
 * applies the Translator's font when one is returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTranslator : MonoBehaviour
{
   
    private Text mTextToTranslate;
    private string mPostTranslation = string.Empty;
    public string PostTranslation
    {
        get { return mPostTranslation; }
        set { mPostTranslation = value; }
    }

    void Start()
    {
        GetText();
        Translate();
    }

    public void Translate()
    {
        GetText();
        // Text that already equals the last result is not looked up again, so repeated calls do
        // not translate text that is already translated.
        if (mTextToTranslate.text == mPostTranslation)
            return;

        mTextToTranslate.text = Translator.Instance.Token(mTextToTranslate.text);
        mPostTranslation = mTextToTranslate.text;

        Font font = Translator.Instance.GetFont();
        if (font != null)
        {
            mTextToTranslate.font = font;
        }
    }
    private void GetText()
    {
        if (mTextToTranslate != null)
            return;

        mTextToTranslate = gameObject.GetComponent<Text>();

        if (mTextToTranslate == null)
        {
            Debug.LogError("Couldn't find text component to translate.");
            return;
        }
    }
}
