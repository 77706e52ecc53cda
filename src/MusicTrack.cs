/*
 * Plays a looping clip and a one-shot stinger on the AudioSource of its own GameObject, easing
 * toward a target volume in Update. Stop fades to zero and, when asked, destroys the object once
 * it is silent; mute holds the target at zero.
 */
using UnityEngine;

public class MusicTrack : MonoBehaviour
{
    public AudioClip loop, stinger;
    public float postStingerDelay = 0.5f;

    AudioSource source { get { return GetComponent<AudioSource>(); } }



    float targetVolume;

    bool stopped, destroy, continuePlaying;

    static float FADE_EASE = 0.05f;

    bool _mute = false;

    // Public

    public float Volume { get { return targetVolume; } set { targetVolume = value; } }
    public bool Mute
    {
        get
        {
            return _mute;
        }
        set
        {
            _mute = value;
            if (!_mute)
            {
                source.Play();
                targetVolume = MusicManager.MAX_VOLUME;
            }
        }
    }

    void Update()
    {
        if ( _mute )
        {
            targetVolume = 0;
        }

        // Each frame closes 5% of the gap and snaps once the gap is within 0.01. Example: fading
        // in from 0 to 0.5 leaves a gap of 0.5 × 0.95^n, which drops below 0.01 after 77 steps.
        if (Mathf.Abs(source.volume - targetVolume) < 0.01f)
        {
            source.volume = targetVolume;

            if (targetVolume == 0 && destroy)
            {
                Debug.Log("---- Removing Music Track : " + name);

                Destroy(gameObject);
            }
        }
        else
        {
            source.volume += (targetVolume - source.volume) * FADE_EASE;
        }
    }

    public void Play()
    {
        targetVolume = MusicManager.MAX_VOLUME;
        stopped = false;

        source.clip = loop;
        // Starts silent so Update fades it in.
        source.volume = 0;
        source.loop = true;
        source.Play();
    }

    public void PlayStinger(bool continuePlaying = false)
    {
        targetVolume = MusicManager.MAX_VOLUME;
        this.continuePlaying = continuePlaying;

        source.Stop();

        source.clip = stinger;
        source.loop = false;
        source.volume = MusicManager.MAX_VOLUME;
        source.Play();

        // After the stinger plus postStingerDelay, OnStingerComplete resumes the loop only if
        // continuePlaying was set, a loop clip exists and Stop was not called.
        Invoke("OnStingerComplete", stinger.length + postStingerDelay);
    }

    void OnStingerComplete()
    {
        if (!stopped && loop != null && continuePlaying)
        {
            Play();
        }
    }

    public void Stop(bool destroy = false)
    {
        targetVolume = 0;
        stopped = true;
        this.destroy = destroy;
    }
	
}
