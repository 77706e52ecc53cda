/*
 * Plays one music track at a time from a set of prefabs keyed by their GameObject names. Awake
 * registers the singleton and builds that map. PlayMusic instantiates a fresh copy as a child,
 * tells the old copy to fade out and destroy itself, and applies the stored mute and volume.
 * Volume and Mute are stored even with no track playing, and each new track picks them up.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static float MAX_VOLUME = 0.5f;
    private string currentTrackID = string.Empty;

    private float _volume = MAX_VOLUME;

    public float Volume
    {
        get
        {
            return _volume;
        }
        set
        {
            Debug.Log("Setting Volume to: " + value.ToString());
            _volume = value;
            if (currentMusicTrack)
            {
                currentMusicTrack.Volume = value;
            }
        }
    }

    public MusicTrack mGarage;
    public MusicTrack mLevel1;
    public MusicTrack mLevel2;
    public MusicTrack mLevel3;
    public MusicTrack mLevel4;
    public MusicTrack mLevel5;
    public MusicTrack mResults;
    public MusicTrack mResultsLose;
    public MusicTrack mSplash;

    Dictionary<string, MusicTrack> mMusicTracks;
    MusicTrack currentMusicTrack;

    bool _mute = false;

    public bool Mute
    {
        get { return _mute; }
        set
        {
            Debug.Log("mute:" + value.ToString());
            _mute = value;
            if (currentMusicTrack)
            {
                currentMusicTrack.Mute = value;
            }
        }
    }

    static MusicManager mInstance;

    public static MusicManager Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;

        SetupMusicTracks();
    }

    public void PlayMusic(string id)
    {
        // Asking for the current id again does nothing, so the track is not restarted.
        if (currentTrackID == id)
        {
            return;
        }

        if (currentMusicTrack != null)
        {
            currentMusicTrack.Stop(true);
        }

        MusicTrack newTrack = LoadMusicTrack(id);

        // A track without a loop clip plays only its stinger and does not continue into a loop.
        if (newTrack.loop != null)
        {
            newTrack.Play();
        }
        else
        {
            newTrack.PlayStinger(false);
        }

        Debug.Log("---- New Music Track : " + newTrack.name);

        currentMusicTrack = newTrack;

        currentMusicTrack.Mute = Mute;

        // Volume is applied after Mute because unmuting a track resets its target to MAX_VOLUME;
        // this restores the chosen level.
        currentMusicTrack.Volume = _volume;

        currentTrackID = id;
    }

    public void PlayStinger(string id, bool continuePlaying = false)
    {
        if (_mute)
        {
            return;
        }

        // While muted, stingers are skipped and the track does not change. For a different id,
        // PlayMusic switches tracks and continuePlaying has no effect.
        if (currentTrackID == id)
        {
            // Play stinger on track
            currentMusicTrack.PlayStinger(continuePlaying);
        }
        else
        {
            // Also sets as current track
            PlayMusic(id);
        }
    }

    public void StopMusic()
    {
        if (currentMusicTrack != null)
        {
            currentMusicTrack.Stop(true);
        }

        // Clearing the id lets a later PlayMusic with the same id start again.
        currentTrackID = string.Empty;
        currentMusicTrack = null;
    }

    public void ToggleMute()
    {
        Debug.Log("toggle mute");

        Mute = !Mute;
    }

    MusicTrack LoadMusicTrack(string id)
    {
        // An id without a prefab throws KeyNotFoundException, so ids must equal the prefab names
        // registered in SetupMusicTracks.
        MusicTrack prefab = mMusicTracks[id];

        MusicTrack musicTrack = MusicTrack.Instantiate(prefab);

        musicTrack.transform.parent = transform;
        return musicTrack;
    }

    void SetupMusicTracks()
    {
        // Two fields whose prefabs share one name make Add throw ArgumentException.
        mMusicTracks = new Dictionary<string, MusicTrack>();
        mMusicTracks.Add(mGarage.name, mGarage);
        mMusicTracks.Add(mLevel1.name, mLevel1);
        mMusicTracks.Add(mLevel2.name, mLevel2);
        mMusicTracks.Add(mLevel3.name, mLevel3);
        mMusicTracks.Add(mLevel4.name, mLevel4);
        mMusicTracks.Add(mLevel5.name, mLevel5);
        mMusicTracks.Add(mResults.name, mResults);
        mMusicTracks.Add(mResultsLose.name, mResultsLose);
        mMusicTracks.Add(mSplash.name, mSplash);
    }
}
