/*
 * Plays the game's sound clips through three kinds of Unity AudioSource. Awake fills string-keyed
 * dictionaries from the inspector arrays of effects, window enemies, window patrons and obstacles,
 * and creates the reuse queues. Keyed effects play on fixed FX tracks chosen by index. Enemy,
 * patron and obstacle idle sounds use small source groups that fall back to reusing the source at
 * the front of a queue. Direct clip calls and loops use the growing pool mAudioSources. Instance
 * and every dictionary are set in Awake, so no play call may run before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// This class is a control panel to play all possible audio clips in this game.
/// Public AudioClips can still be played directly throug anther class by using PlayAudioClip(clip) or an array through PlayAudio(clipArray). They can also be added to this class, or we can make new dictionaries for specific categories.  
/// </summary>  
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// A group of sources with a queue that records the order they were first used. Sources comes
    /// from the inspector; the queue is not serialized and is created in Awake for the two groups
    /// that use it.
    /// </summary>
    [System.Serializable]
    public struct AudioSources
    {
        public AudioSource[] Sources;
        public Queue<AudioSource> AudioQueue;
    }
    /// <summary>
    /// Not every type applies to every category. A type that a Play...Clip switch has no case for
    /// goes to that switch's default, which logs and plays nothing; Count is never handled.
    /// </summary>
    public enum ClipType
    {
        Idle,
        IdleEvent,
        Success,
        Hit,
        Fail,
        Attack,
        VOIdle,
        VOSuccess,
        VOAttack,
        VOFail,
        VOHit,
        Count
    }
    /// <summary>
    /// Effect tracks of mAudioSourcesFXTracks, cast to int for PlayEffect.
    /// </summary>
    public enum AudioType
    {
        Nonspacial,
        SFX_1
    }
    /// <summary>
    /// PlayEffect indexes this array by track number. PlayObstacleClip reads index 3 directly, so
    /// it needs at least four entries before obstacle hits can play.
    /// </summary>
    [SerializeField] private AudioSource[] mAudioSourcesFXTracks;
    /// <summary>
    /// Enemies and patrons share this group, so their sounds compete for the same sources and can
    /// replace each other when all are busy.
    /// </summary>
    [SerializeField] private AudioSources mAudioSourcesWindowPerson;
    [SerializeField] private AudioSources mAudioSourcesObstacles;
    // WindowEnemies
    private Dictionary<string, WindowEnemy> mAudioClipWIndowEnemies;
    /// <summary>
    /// A null clip array makes PlayWindowEnemyClip log "Missing audio". An empty array passes that
    /// check but plays nothing, because PlayRandomClip needs at least one clip.
    /// </summary>
    [System.Serializable]
    public struct WindowEnemy
    {
        public string Key;
        public AudioClip[] ClipIdle;
        public AudioClip[] ClipSuccess;
        public AudioClip[] ClipHit;
        public AudioClip[] ClipAttack;
        public AudioClip[] VOIdle;
        public AudioClip[] VOAttack;
        public AudioClip[] VOHit;
        public AudioClip[] VOSuccess;
    }
    /// <summary>
    /// Each Key must be unique and non-null, or Dictionary.Add throws in Awake and the rest of
    /// Awake does not run.
    /// </summary>
    [SerializeField] private WindowEnemy[] mWindowEnemiesClips;
    //WindowPatrons in dictionary
    private Dictionary<string, WindowPatron> mAudioClipWindowPatrons;
    [System.Serializable] 
    public struct WindowPatron
    {
         public string Key;
         public AudioClip[] ClipIdle;
         public AudioClip[] ClipIdleEvent;
         public AudioClip[] ClipSuccess;
         public AudioClip[] ClipFail;
        public AudioClip[] VOIdle;
        public AudioClip[] VOSuccess;
        public AudioClip[] VOFail;
     }
     [SerializeField] WindowPatron[] mWindowPatronsClips;

    // Obstacles
    private Dictionary<string, ObstacleObject> mAudioClipObstacles;
    [System.Serializable]
    public struct ObstacleObject
    {
        public string Key;
        public AudioClip[] ClipIdle;
        public AudioClip[] ClipHit;
    }
    [SerializeField] private ObstacleObject[] mObstaclesClips;
    // SFX Dictionary
    private Dictionary<string, SoundEffect> mAudioClipEffects;
    [System.Serializable]
    public struct SoundEffect
    {
        public string Key;
        public AudioClip[] Clips;
    }
    [SerializeField] private SoundEffect[] mSoundEffects;

    // Audio Sources
    public List<AudioSource> mAudioSources;
    /// <summary>
    /// A prefab instantiated when every pool source is busy. It needs an AudioSource component, or
    /// the copy is created but never pooled or played.
    /// </summary>
    public GameObject mNewAudioSource;
    

    // Audio Clips
    public AudioClip[] mCakePowerupEquip;
    public AudioClip[] mMachineGunEquip;
    public AudioClip[] mMachineGunFire;
    public AudioClip[] mMagnetEquip;
    public AudioClip[] mMagnetFire;
    public AudioClip[] mMagnetBend;
    public AudioClip[] mPizzaBomb;
    public AudioClip[] mPizzaplierEquip;
    public AudioClip[] mPizzaplierFire;
    public AudioClip[] mPizzaplierImpact;
    public AudioClip[] mRPPEquip;
    public AudioClip[] mRPPFire;
    public AudioClip[] mRPPTarget;
    public AudioClip[] mTroutEquip;
    public AudioClip[] mChickenEquip;
    public AudioClip[] mSquidEquip;
    public AudioClip[] mSquidHit;
    public AudioClip[] mInkFire;
    public AudioClip[] mDeliveredPizza;
    public AudioClip[] mFailedPatron;
    public AudioClip[] mTruckLoop;
	public AudioClip[] mFootballHitsPizza;
	public AudioClip[] mThrow;
    public AudioClip[] mOctopieCollectMoney;
    public AudioClip mSFXClip; // temp placeholder for one-off-songs.

    // Buttons
    public static string BUTTONKEY = "ButtonPress";

    /// <summary>
    /// Assigned in each Awake, so the last AudioManager to wake becomes Instance. It is null until
    /// one has woken.
    /// </summary>
    private static AudioManager mInstance;
    public static AudioManager Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Dictionaries and queues must exist before any play call runs. AudioManagerLoader's
    /// Instantiate triggers this Awake, so the setup is done before that call returns.
    /// </summary>
    public void Awake()
    {
        mInstance = this;
        SetupSoundEffectsDictionary();
        mAudioSourcesWindowPerson.AudioQueue = new Queue<AudioSource>();
        SetupWindowPatronsDictionary();
        SetupWindowEnemiesDictionary();
        mAudioSourcesObstacles.AudioQueue = new Queue<AudioSource>();
        SetupObstaclesDictionary();
    }

    /// <summary>
    /// Covers all four source sets. Sources added to the pool later keep the prefab's mute setting
    /// until MuteAll is called again.
    /// </summary>
    public void MuteAll(bool i_value)
    {
        for (int i = 0; i < mAudioSourcesFXTracks.Length; i++)
        {
            mAudioSourcesFXTracks[i].mute = i_value;
        }
        for (int i = 0; i < mAudioSourcesWindowPerson.Sources.Length; i++)
        {
            mAudioSourcesWindowPerson.Sources[i].mute = i_value;
        }
        for (int i = 0; i < mAudioSourcesObstacles.Sources.Length; i++)
        {
            mAudioSourcesObstacles.Sources[i].mute = i_value;
        }
        for (int i = 0; i < mAudioSources.Count; i ++)
        {
            mAudioSources[i].mute = i_value;
        }
    }

    /// <summary>
    /// The key is checked before the track range. Example: PlayEffect((int)AudioType.SFX_1, key)
    /// plays on mAudioSourcesFXTracks[1]. Setting the clip and calling Play on that track cuts off
    /// whatever it was playing.
    /// </summary>
    public void PlayEffect(int i_track, string i_key)
    {
        
        if (!mAudioClipEffects.ContainsKey(i_key))
        {
            Debug.Log("Audio Effects does not contain key: " + i_key);
            return;
        }
        if (i_track < 0 || i_track >= mAudioSourcesFXTracks.Length)
        {
            Debug.Log("Audio track arugment out of bounds");
            return;
        }
        AudioSource source = mAudioSourcesFXTracks[i_track];
        PlayRandomClip(source, mAudioClipEffects[i_key].Clips);
    }

    // WindowEnemies
    public void PlayWindowEnemyClip(string i_key, ClipType i_type)
    {
        if (!mAudioClipWIndowEnemies.ContainsKey(i_key))
        {
            Debug.Log("No key for enemy audio: " + i_key);
            return;
        }
        WindowEnemy enemy = mAudioClipWIndowEnemies[i_key];
        switch (i_type)
        {
            case ClipType.Idle:
                if (enemy.ClipIdle != null)
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.ClipIdle);
                else
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                break;
            case ClipType.Hit:
                if (enemy.ClipHit != null)
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.ClipHit);
                else
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                break;
            case ClipType.Success:
                if (enemy.ClipSuccess != null)
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.ClipSuccess);
                else
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                break;
            case ClipType.Attack:
                if (enemy.ClipAttack != null)
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.ClipAttack);
                else
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                break;
            case ClipType.VOIdle:
                if (enemy.VOIdle != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.VOIdle);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            case ClipType.VOHit:
                if (enemy.VOHit != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.VOHit);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;

            case ClipType.VOAttack:
                if (enemy.VOAttack != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.VOAttack);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            case ClipType.VOSuccess:
                if (enemy.VOSuccess != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, enemy.VOSuccess);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            default:
                Debug.Log("WindowEnemey does not have clip for type: " + i_type.ToString());
                break;
        }
    }

    //WindowPatrons
    public void PlayWindowPatronClip(string i_key, ClipType i_type)
    {
        if (!mAudioClipWindowPatrons.ContainsKey(i_key))
        {
            Debug.Log("No key for patron audio: " + i_key);
            return;
        }
        WindowPatron patron = mAudioClipWindowPatrons[i_key];
        switch (i_type)
        {
            case ClipType.Idle:
                if (patron.ClipIdle != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.ClipIdle);
                }
                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            case ClipType.IdleEvent:
                if (patron.ClipIdleEvent != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.ClipIdleEvent);
                }
                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            case ClipType.Success:
                if (patron.ClipSuccess != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.ClipSuccess);
                }
                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            case ClipType.Fail:
                if (patron.ClipFail != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.ClipFail);
                }
                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            case ClipType.VOIdle:
                if (patron.VOIdle != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.VOIdle);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;

            case ClipType.VOFail:
                if (patron.VOFail != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.VOFail);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());

                }
                break;
            case ClipType.VOSuccess:
                if (patron.VOSuccess != null)
                {
                    PlayAudioClip(mAudioSourcesWindowPerson, patron.VOSuccess);
                }

                else
                {
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                }
                break;
            default:
                Debug.Log("WindowPatron does not have clip for type: " + i_type.ToString());
                break;
        }
    }

    //Obstacles
    public void PlayObstacleClip(string i_key, ClipType i_type)
    {
        if (!mAudioClipObstacles.ContainsKey(i_key))
        {
            Debug.Log("No key for obstacle audio: " + i_key);
            return;
        }
        ObstacleObject obstacle = mAudioClipObstacles[i_key];
        switch (i_type)
        {
            case ClipType.Idle:
                if (obstacle.ClipIdle != null)
                    PlayAudioClip(mAudioSourcesObstacles, obstacle.ClipIdle);
                else
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                break;
            // mAudioSourcesFXTracks needs at least four entries, or this index throws.
            case ClipType.Hit:
                if (obstacle.ClipHit != null)
                    PlayRandomClip(mAudioSourcesFXTracks[3], obstacle.ClipHit);
                else
                    Debug.Log("Missing audio for: " + i_key + " type: " + i_type.ToString());
                break;
            default:
                Debug.Log("Obstacle does not have clip for type: " + i_type.ToString());
                break;
        }
    }

    //public function to play an AudioClip
    public void PlayAudio(AudioClip[] clipArray)
    {
        if (clipArray.Length == 0)
            return;

        // The integer Random.Range excludes its maximum. With three clips, Range(0,3) yields 0, 1
        // or 2; a single clip skips the random call and uses index 0.
        int r = 0;
        if (clipArray.Length > 1)
            r = UnityEngine.Random.Range(0, clipArray.Length);     // randomly choose an audioClip from the array.
        FindAudioSourceAndPlay(clipArray[r]);
    }

    public void PlayAudioClip(AudioClip clip)
    {
        FindAudioSourceAndPlay(clip);
    }

    /// <summary>
    /// Clearing loop before Stop stops the sources from later being reused while still set to loop.
    /// This touches only the pool, not the FX tracks or the two groups.
    /// </summary>
    public void StopAudio( )
    {
        for ( int i = 0 ; i < mAudioSources.Count ; i++)
        {
            mAudioSources[ i ].loop = false;
            mAudioSources[ i ].Stop();
        }
    }
    /// <summary>
    /// Restarts the clip if one source is already playing it; otherwise takes the first idle source.
    /// Sources are scanned in order, so a playing source with another clip is skipped.
    /// </summary>
    public void PlayAudioLoop( AudioClip i_clip )
    {
        // Holds the first non-playing index found. Example: sources [playing A, idle, idle] with
        // clip B gives idle = 1, so source 1 loops B.
        int idle = -1;
        for ( int i = 0 ; i < mAudioSources.Count ; i++)
        {
            if ( mAudioSources[ i ].isPlaying )
            {
                if ( mAudioSources[ i ].clip == i_clip )
                {
                    // Stop then Play restarts the clip from the beginning. The source's loop flag
                    // is left as it was.
                    mAudioSources[ i ].Stop();
                    mAudioSources[ i ].Play();
                    return;
                }
            }
            else if ( idle < 0 )
            {
                idle = i;
            }
        }
        if ( idle >= 0 )
        {
            mAudioSources[ idle ].loop = true;
            mAudioSources[ idle ].clip = i_clip;
            mAudioSources[ idle ].Play();
            return;
        }
        Debug.Log("All Audio sources are used");
    }
    /// <summary>
    /// Stops the first playing source that holds this clip; sources busy with another clip are
    /// skipped.
    /// </summary>
    public void StopAudioLoop(AudioClip i_clip)
    {
        for (int i = 0; i < mAudioSources.Count; i++)
        {
            if (mAudioSources[i].isPlaying)
            {
                if (mAudioSources[i].clip == i_clip)
                {
                    // FindAudioSourceAndPlay never resets loop, so the flag is cleared here before
                    // the source becomes idle and reusable.
                    mAudioSources[i].loop = false;
                    mAudioSources[i].Stop();
                    return;
                }
            }
        }
        Debug.Log("Could not find audio loop");
    }

    /// <summary>
    /// Uses the first idle source in array order and queues it if it is not already queued. When
    /// all are busy, the front of the queue replays and moves to the back. Example with s0 and s1:
    /// the first call uses s0, giving queue [s0]; the second uses s1, giving [s0,s1]; with both
    /// busy, s0 is taken and requeued, giving [s1,s0]. Replaying an idle source does not move it in
    /// the queue. With an empty Sources array the queue stays empty and Dequeue throws.
    /// </summary>
    private void PlayAudioClip(AudioSources i_audio, AudioClip[] i_clip)
    {
        
        for (int i = 0; i < i_audio.Sources.Length; i ++)
        {
            if (i_audio.Sources[i].isPlaying == false)
            {
                AudioSource source = i_audio.Sources[i];
                PlayRandomClip(source, i_clip);
                if (!i_audio.AudioQueue.Contains(source))
                {
                    i_audio.AudioQueue.Enqueue(source);
                }
                return;
            }
        }
        AudioSource oldestSource = i_audio.AudioQueue.Dequeue();
        PlayRandomClip(oldestSource, i_clip);
        i_audio.AudioQueue.Enqueue(oldestSource);
    }


    /// <summary>
    /// Needs at least one clip and plays nothing on an empty array; a null array throws. The
    /// maximum of the integer Random.Range is exclusive, so every index can be chosen.
    /// </summary>
    private void PlayRandomClip(AudioSource i_source, AudioClip[] i_clips)
    {
        if (i_clips.Length >= 1)
        {
            i_source.clip = i_clips[Random.Range(0, i_clips.Length)];
            i_source.Play();
        }
    }

    /// <summary>
    /// Like the other Setup methods, this uses Add, which throws on a duplicate or null Key.
    /// </summary>
    private void SetupSoundEffectsDictionary()
    {
        mAudioClipEffects = new Dictionary<string, SoundEffect>();
        for (int i = 0; i < mSoundEffects.Length; i++)
        {
            mAudioClipEffects.Add(mSoundEffects[i].Key, mSoundEffects[i]);
        }
    }

    private void SetupWindowPatronsDictionary()
    {
        mAudioClipWindowPatrons = new Dictionary<string, WindowPatron>();
        for (int i = 0; i < mWindowPatronsClips.Length; i++)
        {
            mAudioClipWindowPatrons.Add(mWindowPatronsClips[i].Key, mWindowPatronsClips[i]);
        }
    }

    private void SetupWindowEnemiesDictionary()
    {
        mAudioClipWIndowEnemies = new Dictionary<string, WindowEnemy>();
        for (int i = 0; i < mWindowEnemiesClips.Length; i++)
        {
            mAudioClipWIndowEnemies.Add(mWindowEnemiesClips[i].Key, mWindowEnemiesClips[i]);
        }
    }

    private void SetupObstaclesDictionary()
    {
        mAudioClipObstacles = new Dictionary<string, ObstacleObject>();
        for (int i = 0; i < mObstaclesClips.Length; i++)
        {
            mAudioClipObstacles.Add(mObstaclesClips[i].Key, mObstaclesClips[i]);
        }
    }

    /// <summary>
    /// When every source is busy a new one is created, added to the pool and plays this call's
    /// clip; the pool only grows and is never trimmed.
    /// </summary>
    private void FindAudioSourceAndPlay(AudioClip clip)
    {
        for ( int i = 0 ; i < mAudioSources.Count ; i++)
        {
            if ( !mAudioSources[ i ].isPlaying )
            {
                mAudioSources[ i ].clip = clip;
                mAudioSources[ i ].Play();
                return;
            }
        }
        Debug.LogWarning("No acceptable audio sources were found. Creating a new. ");
        // Parenting next to the first pool entry keeps new sources with the existing ones. The
        // pool must not be empty here.
        GameObject newSource = Instantiate( mNewAudioSource );
        newSource.transform.SetParent( mAudioSources[ 0 ].transform.parent );
        AudioSource source = newSource.GetComponent<AudioSource>();
        // Only a copy that has an AudioSource joins the pool and plays the clip. Later MuteAll and
        // StopAudio calls cover it.
        if ( source != null )
        {
            mAudioSources.Add( source );
            source.clip = clip;
            source.Play();
        }

    }
}
