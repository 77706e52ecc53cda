/*
 * Reports an event with the app build version added, but only after a test request shows the
 * network can be reached; otherwise the event is dropped.
 */
using System;

using System.Net;
using System.Collections.Generic;

public class BririRen
{
    public static string mSuiteName = "YOUR_REPORT_SUITE_ID";
    public BririRen()
    {
    }

    public static void CallOmniture(String eventType, Dictionary < String, String > parameter)
    {
        if (CheckForInternetConnection())
        {
            // Writes into the caller's own dictionary, and Add throws if that key is already
            // there, e.g. when one dictionary is passed twice.
            parameter.Add(mSuiteName + ".appVersion", WorldManager.Instance.BuildVersion);

            Omniture.TrackAction( eventType, parameter );
        }
    }

    public static bool CheckForInternetConnection()
    {
        try
        {
            using (var client = new WebClient())
            using (var stream = client.OpenRead("http://mobilefiles.example"))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }
}
