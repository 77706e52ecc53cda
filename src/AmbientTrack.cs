using UnityEngine;
public class AmbientTrack : MonoBehaviour {
    public AudioClip clip;
    static float MAX_VOLUME = 1.0f;
    static float FADE_EASE = 0.05f;
    bool stopped;
    bool destroy;
    float targetVolume;
    float volume = MAX_VOLUME;
    public AudioSource source { get { return GetComponent<AudioSource>(); } }
    bool _mute;
    // Unmuting a track that was not stopped fades it back in, restarting the source that the fade
    // to zero stopped.
    public bool Mute { get { return _mute; } set { _mute = value;
            if (!_mute && !stopped) { targetVolume = volume; if (!source.isPlaying) source.Play(); } } }
    // The level the track fades to, changed at once while it plays.
    public float Volume { get { return volume; } set { volume = value; if (!stopped && !_mute) targetVolume = value; } }
    void Update() {
        // Snaps to the target once within FADE_EASE of it, otherwise the proportional step below
        // would only approach it and never land. Stopping happens only after a fade reaches zero.
        if (Mathf.Abs(targetVolume - source.volume) < FADE_EASE) {
            source.volume = targetVolume;
            if (targetVolume == 0) {
                source.Stop();
                if (destroy) {
                    Destroy(gameObject);
                }
            }
        } else {
            // Moves 5% of the remaining gap each frame, so the fade rate depends on frame rate.
            // Example: from 0 toward 1 the volume reads 0.05, then 0.0975.
            source.volume += (targetVolume - source.volume) * FADE_EASE;
        }

        // Muting forces the target to zero on every frame, so a later Play() is faded back out
        // while the flag stays set.
        if (_mute) {
            targetVolume = 0.0f;
        }
    }
    public void Play() {
        targetVolume = volume;
        stopped = false;
        source.clip = clip;
        source.volume = 0;
        source.loop = true;
        source.Play();
    }
    /// <summary>
    /// Only sets the target; the source keeps playing until Update has faded it to zero.
    /// </summary>
    public void Stop(bool destroy = true) {
        targetVolume = 0;
        stopped = true;
        this.destroy = destroy;
    }
}
