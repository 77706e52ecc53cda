/*
 * Keeps one ambient track playing at a time. Play loads a prefab from Resources, parents it to
 * this object and copies the stored volume and mute onto it. The Volume and Mute setters and
 * Update keep the live track in step with those stored values. Awake sets the static Instance, so
 * callers can only reach the manager through Instance once Awake has run.
 */
using UnityEngine;

public class AmbientAudioManager : MonoBehaviour
{
    private static AmbientAudioManager _instance = null;
    public float Volume {
        get { return _volume; }
        set {
            _volume = value;
            if (currentTrack) currentTrack.Volume = _volume; } }
    public bool Mute {
        get { return _mute; }
        set { _mute = value;
            if (currentTrack)currentTrack.source.mute = value;} }


    private AmbientTrack currentTrack;
    private string currentTrackID = string.Empty;

    private float _volume = 1f;
    private bool _mute ;

    public static AmbientAudioManager Instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        _instance = this;
  
    }
    void Update()
    {
        if (currentTrack && currentTrack.Mute != Mute)
            currentTrack.Mute = Mute;
    }
    public void Play(string id)
    {
        // Asking for the track that is already playing does nothing, so it is not restarted.
        if (currentTrackID == id) return;

        if (currentTrack != null)
            currentTrack.Stop(true);

        // The id becomes the last part of the resource path; for example, Play("AmbientCitySFX")
        // loads Audio/SFX/Ambient/AmbientCitySFX.
        currentTrack = LoadAmbientTrack("Audio/SFX/Ambient/" + id);
        currentTrack.source.mute = _mute;
        currentTrack.Volume = _volume;
        currentTrack.Play();
        currentTrackID = id;
    }
    public void Stop()
    {
        if (currentTrack != null)
            currentTrack.Stop(true);
        currentTrackID = string.Empty;
        // Clearing the id as well as the track lets a later Play with the same id start again
        // instead of returning early.
        currentTrack = null;
    }
    public void ToggleMute()
    {
        Mute = !Mute;
        if (currentTrack)
            currentTrack.Mute = !currentTrack.Mute;
    }
    AmbientTrack LoadAmbientTrack(string path)
    {
        Object prefab = Resources.Load(path);
        var go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        return go.GetComponent<AmbientTrack>();
    }

}
