/*
 * Holds an overlay image fully visible for StayDuration seconds, then fades its alpha to zero over
 * FadeDuration and destroys it. It does nothing while StayDuration is zero, so timing starts on
 * the first Update after a nonzero value is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenOverlay : MonoBehaviour
{
    float mStayDuration;
    float mFadeDuration;
    float mStayEndTime;
    float mFadeEndTime;
    Image mOverlayImage;

    public float StayDuration
    {
        get { return mStayDuration; }
        set { mStayDuration = value; }
    }

    public float FadeDuration
    {
        get { return mFadeDuration; }
        set { mFadeDuration = value; }
    }

    void Update()
    {
        if (mStayDuration == 0)
        {
            return;
        }
        if (mStayEndTime == 0)
        {
            mStayEndTime = mStayDuration + Time.time;
        }
        else if (mStayEndTime > Time.time)
        {
            return;
        }
        else if (mFadeEndTime == 0)
        {
            mFadeEndTime = Time.time + mFadeDuration;
        }
        else
        {
            // Alpha is the remaining share of the fade: with FadeDuration 2, one second into the
            // fade gives 0.5.
            float alpha = (mFadeEndTime - Time.time) / mFadeDuration;
            if (mOverlayImage == null) {
               mOverlayImage = gameObject.GetComponent<Image>();
            }
            Color color = mOverlayImage.color;
            color.a = alpha;
            mOverlayImage.color = color;
            if (alpha <= 0) {
                Destroy(gameObject);
            }
        }
    }
}
