/*
 * Holds a loop clip and a stinger clip set on the component.
 */
using UnityEngine;

public class LevelMusicTrack : MonoBehaviour
{
	public AudioClip loop;
	public AudioClip stinger;

	public void Play()
	{
	}

    void Update ()
    {
    }
}
