/*
 * Names track ids as strings; CurrentLevelID appends the borough index plus one to "Level", so
 * index 0 gives "Level1".
 */
using UnityEngine;

public class MusicTrackID
{
    public static string SPLASH = "Splash";
    public static string GARAGE = "Garage";
    public static string LEVEL = "Level";
    public static string RESULTS = "Results";
    public static string RESULTS_LOSE = "ResultsLose";

    public static string CurrentLevelID
    {
        get
        {
            int index = WorldManager.Instance.mBoroughManager.BoroughIndex;
            return LEVEL + (index + 1).ToString();
        }
    }
}
