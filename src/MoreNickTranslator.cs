/*
 * Localizes the MoreNick button once, at Start, from the device language. Most listed languages
 * swap the overlay image mMore to a matching sprite. Russian instead hides the overlay and
 * replaces the base image. Any other language keeps the sprites set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreNickTranslator : MonoBehaviour
{
  public Sprite mBaseButton;
  public Sprite mPortuguese;
  public Sprite mDutch;
  public Sprite mGerman;
  public Sprite mFrench;
  public Sprite mKorean;
  public Sprite mChinese;
  public Sprite mRussian;
  public Sprite mSpanish;
  public Sprite mNorwegian;
  public Sprite mPolish;
  public Sprite mSwedish;
  public Sprite mItalian;
  public Image mBase;
  public Image mMore;

  private void Start()
  {
    switch (Application.systemLanguage)
    {
      case SystemLanguage.Portuguese:
        this.mMore.sprite = this.mPortuguese;
        break;
      case SystemLanguage.Dutch:
        this.mMore.sprite = this.mDutch;
        break;
      case SystemLanguage.German:
        this.mMore.sprite = this.mGerman;
        break;
      case SystemLanguage.French:
        this.mMore.sprite = this.mFrench;
        break;
      case SystemLanguage.Korean:
        this.mMore.sprite = this.mKorean;
        break;
      // This case matches only SystemLanguage.Chinese, not ChineseSimplified or
      // ChineseTraditional.
      case SystemLanguage.Chinese:
        this.mMore.sprite = this.mChinese;
        break;
      case SystemLanguage.Russian:
        // Russian is the only case that changes mBase. A change of device language while the game
        // runs is not picked up, because this code runs only in Start.
        this.mMore.gameObject.SetActive(false);
        this.mBase.sprite = this.mRussian;
        break;
      case SystemLanguage.Spanish:
        this.mMore.sprite = this.mSpanish;
        break;
      case SystemLanguage.Norwegian:
        this.mMore.sprite = this.mNorwegian;
        break;
      case SystemLanguage.Polish:
        this.mMore.sprite = this.mPolish;
        break;
      case SystemLanguage.Swedish:
        this.mMore.sprite = this.mSwedish;
        break;
      case SystemLanguage.Italian:
        this.mMore.sprite = this.mItalian;
        break;
      default:
        break;
    }
  }
}
