// Stand-in for the Omniture (Adobe analytics) SDK, which is not rebuilt: it records each tracked
// action in Recorded (e.g. "action:Map {key=value, ...}") and logs it as "Omniture: <call>".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Omniture
{
    public static readonly List<string> Recorded = new List<string>();

    public static void TrackAction(string action, Dictionary<string, string> data)
    {
        string call = "action:" + action;
        if (data != null && data.Count > 0)
        {
            call += " {" + string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value)) + "}";
        }
        Recorded.Add(call);
        Debug.Log("Omniture: " + call);
    }
}
