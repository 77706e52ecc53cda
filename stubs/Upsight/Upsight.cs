// Stand-in for the Upsight analytics and ad SDK, which is not rebuilt: it records each call in
// Recorded (e.g. "milestone:app_start") and logs it as "Upsight: <call>".
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
    public static readonly List<string> Recorded = new List<string>();

    public static void init()
    {
        Record("init");
    }

    public static void setLoggerLevel(UpsightLoggerLevel level)
    {
        Record("loggerLevel:" + level);
    }

    public static void recordMilestoneEvent(string scope)
    {
        Record("milestone:" + scope);
    }

    public static void prepareBillboard(string scope)
    {
        Record("billboard:" + scope);
    }

    private static void Record(string call)
    {
        Recorded.Add(call);
        Debug.Log("Upsight: " + call);
    }
}
