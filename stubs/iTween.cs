// Stand-in for the iTween tweening library: only MoveTo(GameObject, Hashtable), with the keys the
// game passes ("position", "time", "delay", "easetype", "oncomplete", "oncompletetarget",
// "oncompleteparams"). The tween is a component added to the moved object; it moves the object's
// world position over "time" seconds after "delay", then sends "oncomplete" to "oncompletetarget"
// (the moved object when none is given) and removes itself.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 mFrom;
    private Vector3 mTo;
    private float mDuration;
    private float mDelay;
    private float mElapsed;
    private bool mMoving;
    private bool mDone;
    private bool mEaseInOutBack;
    private GameObject mCompleteTarget;
    private string mOnComplete;
    private object mOnCompleteParams;

    /// <summary>
    /// Moves target to args["position"] (a Vector3) over args["time"] seconds (1 when absent),
    /// starting after args["delay"] seconds (0 when absent). "easeInOutBack" is the only easing
    /// known; any other moves evenly.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.mTo = args["position"] is Vector3 ? (Vector3)args["position"] : target.transform.position;
        tween.mDuration = ReadFloat(args, "time", 1f);
        tween.mDelay = ReadFloat(args, "delay", 0f);
        tween.mEaseInOutBack = string.Equals(args["easetype"] as string, "easeInOutBack", StringComparison.OrdinalIgnoreCase);
        tween.mOnComplete = args["oncomplete"] as string;
        tween.mOnCompleteParams = args["oncompleteparams"];
        GameObject completeTarget = args["oncompletetarget"] as GameObject;
        tween.mCompleteTarget = completeTarget != null ? completeTarget : target;
    }

    private void Update()
    {
        if (mDone)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay)
        {
            return;
        }
        if (!mMoving)
        {
            mFrom = transform.position;
            mMoving = true;
        }
        // A small tolerance keeps summed frame times (2.5 s as 75 frames of 1/30) from ending a frame late.
        float played = mElapsed - mDelay;
        float t = played >= mDuration - 1e-4f ? 1f : Mathf.Clamp01(played / mDuration);
        float eased = mEaseInOutBack ? EaseInOutBack(t) : t;
        transform.position = mFrom + (mTo - mFrom) * eased;
        if (t >= 1f)
        {
            Finish();
        }
    }

    private void Finish()
    {
        mDone = true;
        transform.position = mTo;
        Destroy(this);
        if (string.IsNullOrEmpty(mOnComplete) || mCompleteTarget == null)
        {
            return;
        }
        if (mOnCompleteParams != null)
        {
            mCompleteTarget.SendMessage(mOnComplete, mOnCompleteParams);
        }
        else
        {
            mCompleteTarget.SendMessage(mOnComplete);
        }
    }

    /// <summary>Slow start and end, each overshooting a little (back easing), 0 at 0 and 1 at 1.</summary>
    private static float EaseInOutBack(float t)
    {
        const float overshoot = 1.70158f * 1.525f;
        t *= 2f;
        if (t < 1f)
        {
            return 0.5f * (t * t * ((overshoot + 1f) * t - overshoot));
        }
        t -= 2f;
        return 0.5f * (t * t * ((overshoot + 1f) * t + overshoot) + 2f);
    }

    private static float ReadFloat(Hashtable args, string key, float fallback)
    {
        object value = args[key];
        return value == null ? fallback : Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }
}
