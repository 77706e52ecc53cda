/*
 * Holds a track id string of the kind AmbientAudioManager.Play appends to its path.
 */
using UnityEngine;

public class AmbientAudioTrackID  {

    public static string AMBIENT_CITY_SFX = "AmbientCitySFX";

}
