/*
 * Chooses the title logo skin from the device language before the animation starts: Russian and
 * Spanish get their own skins, and every other language gets the English one.
 */
using System;
using UnityEngine;

public class MainTitleLogoTranslator : MonoBehaviour
{
  public SkeletonAnimation mAnimation;

  private void Start()
  {
    switch (Application.systemLanguage)
    {
      case SystemLanguage.Russian:
        this.mAnimation.initialSkinName = "logo_Russian";
        break;
      case SystemLanguage.Spanish:
        // The Spanish skin is used only where the whole-hour UTC offset is zero or positive. At
        // UTC-5 the English skin is shown instead.
        TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        if (utcOffset.Hours >= 0)
        {
          this.mAnimation.initialSkinName = "logo_Spanish";
          break;
        }
        this.mAnimation.initialSkinName = "logo_English";
        break;
      default:
        this.mAnimation.initialSkinName = "logo_English";
        break;
    }
    this.mAnimation.Reset();
  }
}
