/*
 * Registers its Text with the Translator at start and lets the Translator read and replace that
 * text and its font. A null font is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ParserItem : MonoBehaviour
{
    public string mKey;

    Text mText;

    // Use this for initialization
    void Start()
    {
        mText = GetComponent<Text>();
        Translator.Instance.AddItem(this);
    }

    public string GetText()
    {
        return mText.text;
    }

    public void SetText(string i_text)
    {
        mText.text = i_text;
    }

    public void SetFont(Font font) 
    {
        if (font == null)
        {
            return;
        }
        mText.font = font;
    }
}
