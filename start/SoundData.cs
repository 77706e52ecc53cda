// The audio prefab's sound data: a blank clip per key the game plays, and the sources it plays on.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SoundData
{
    // The keys that the code passes to PlayEffect.
    static readonly string[] sEffects =
    {
        AudioManager.BUTTONKEY, "CollectMoney", "MoneyCount", "Explosion", "ProgressBar", "AscendingBuilding", "NegativeEmoji",
        "WindowOpen", "WindowClose", "PullBack", "Release", "PizzaHitBuilding", "OctopusHitBuilding"
    };

    // PlayEffect's tracks run from 0 to 3 (buttons and obstacle hits use 3).
    const int FXTracks = 4;
    const int PooledSources = 4;

    /// <summary>Gives the AudioManager prefab its effect tables, with one entry per key, and its sources.</summary>
    public static void Fill(AudioManager audio)
    {
        Set(audio, "mSoundEffects", sEffects.Select(k => new AudioManager.SoundEffect { Key = k, Clips = Clips(k) }).ToArray());
        // Window people and obstacles are keyed by their type's name.
        Set(audio, "mWindowPatronsClips", Keys<Window.PatronType>().Select(k => new AudioManager.WindowPatron
        {
            Key = k, ClipIdle = Clips(k), ClipIdleEvent = Clips(k), ClipSuccess = Clips(k), ClipFail = Clips(k),
            VOIdle = Clips(k), VOSuccess = Clips(k), VOFail = Clips(k)
        }).ToArray());
        Set(audio, "mWindowEnemiesClips", Keys<Window.EnemyType>().Select(k => new AudioManager.WindowEnemy
        {
            Key = k, ClipIdle = Clips(k), ClipSuccess = Clips(k), ClipHit = Clips(k), ClipAttack = Clips(k),
            VOIdle = Clips(k), VOAttack = Clips(k), VOHit = Clips(k), VOSuccess = Clips(k)
        }).ToArray());
        Set(audio, "mObstaclesClips", Keys<ObstacleManager.Obstacle>().Select(k => new AudioManager.ObstacleObject
        {
            Key = k, ClipIdle = Clips(k), ClipHit = Clips(k)
        }).ToArray());

        FieldInfo tracks = Field("mAudioSourcesFXTracks");
        tracks.SetValue(audio, Sources(audio, tracks.Name, (AudioSource[])tracks.GetValue(audio), FXTracks));
        audio.mAudioSources = Sources(audio, "mAudioSources", audio.mAudioSources.ToArray(), PooledSources).ToList();
        audio.mNewAudioSource.AddComponent<AudioSource>();
    }

    static AudioClip[] Clips(string key) => new[] { new AudioClip { name = key } };

    // The names of an enum's members, without its None and Count.
    static string[] Keys<T>() => Enum.GetNames(typeof(T)).Where(n => n != "None" && n != "Count").ToArray();

    // The sources already there, and new children named as the walk names them, up to the count.
    static AudioSource[] Sources(AudioManager audio, string name, AudioSource[] have, int count)
    {
        return have.Concat(Enumerable.Range(have.Length, count - have.Length).Select(i =>
        {
            GameObject g = new GameObject(name + i);
            g.transform.SetParent(audio.transform, false);
            return g.AddComponent<AudioSource>();
        })).ToArray();
    }

    static FieldInfo Field(string name) => typeof(AudioManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

    static void Set(AudioManager audio, string field, object value)
    {
        Field(field).SetValue(audio, value);
    }
}
