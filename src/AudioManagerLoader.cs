/*
 * Spawns the Resources prefab "Audio/AudioManager" as a child of this object when this component
 * wakes.
 */
using UnityEngine;

public class AudioManagerLoader : MonoBehaviour
{
    private void Awake()
    {
        LoadAudioManager();
    }


    private void LoadAudioManager()
    {
        Object prefab = Resources.Load("Audio/AudioManager");
        GameObject am = Instantiate(prefab) as GameObject;
        am.transform.parent = this.transform;
    }
}
