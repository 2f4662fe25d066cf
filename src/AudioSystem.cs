/*
 * Plays audio as AudioItems placed under one shared root object, with loaded clips cached by
 * folder plus name. Music and internoise each hold one item that a new play replaces, while sounds
 * and voices gather in a list that is pruned of destroyed items. The mute state reaches new items
 * through AudioItem.Create, which reads muted, and existing ones through SetMute. UnloadUnusedData
 * drops the cache entries whose clips no longer play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music, the background noise of a location (internoise), sounds and voices. Clips are loaded
/// by name from Resources (music/, sounds/, voices/) and kept until UnloadUnusedData. A missing
/// clip is logged: music and internoise then do not play, a sound or voice ends at once.
/// </summary>
public static class AudioSystem
{
    private const string MUSIC_PATH = "music/";
    private const string SOUNDS_PATH = "sounds/";
    private const string VOICES_PATH = "voices/";

    private static GameObject s_root;
    /// <summary>
    /// Keys include the folder, so a music clip and a sound sharing a name are cached separately.
    /// </summary>
    private static Dictionary<string, AudioClip> s_clips = new Dictionary<string, AudioClip>();
    private static List<AudioItem> s_sounds = new List<AudioItem>();
    private static AudioItem s_music;
    private static AudioItem s_internoise;
    private static float s_musicVolume = 1f;
    private static bool s_useUnlockedMusic;
    private static List<string> s_unlockedMusic = new List<string>();

    /// <summary>False when the machine has no audio output.</summary>
    public static bool AudioEnabled
    {
        get { return AudioSettings.outputSampleRate > 0; }
    }

    public static bool muted { get; private set; }

    public static float MusicVolume
    {
        get { return s_musicVolume; }
        set
        {
            // Values are clamped before use, so 1.5 becomes 1 and -0.2 becomes 0; the current
            // track changes at once and later tracks get the value in PlayMusic.
            s_musicVolume = Mathf.Clamp01(value);
            if (s_music != null)
            {
                s_music.volume = s_musicVolume;
            }
        }
    }

    /// <summary>Music played while this is on is unlocked (it can be listened to again).</summary>
    public static List<string> unlockedMusic
    {
        get { return s_unlockedMusic; }
    }

    public static void Mute()
    {
        SetMute(true);
    }

    public static void UnMute()
    {
        SetMute(false);
    }

    public static void PlayInternoise(string name)
    {
        StopInternoise();
        // A missing clip leaves s_internoise null here, so a later StopInternoise has nothing to
        // stop.
        s_internoise = Play(SOUNDS_PATH, name, true, 1f, false);
    }

    public static void StopInternoise()
    {
        if (s_internoise != null)
        {
            s_internoise.Stop();
        }
        s_internoise = null;
    }

    /// <summary>The track already playing goes on; another one replaces it.</summary>
    public static AudioItem PlayMusic(string musicName)
    {
        // Items are named with the bare name passed to Play, so this compares track names; a track
        // of that name that has ended or been stopped is started again.
        if (s_music != null && s_music.name == musicName && s_music.playing)
        {
            return s_music;
        }
        StopMusic();
        s_music = Play(MUSIC_PATH, musicName, true, s_musicVolume, false);
        // A name is recorded only when its clip was found and unlocking is on, and only once.
        if (s_music != null && s_useUnlockedMusic && !s_unlockedMusic.Contains(musicName))
        {
            s_unlockedMusic.Add(musicName);
        }
        return s_music;
    }

    public static void StopMusic()
    {
        if (s_music != null)
        {
            s_music.Stop();
        }
        s_music = null;
    }

    /// <summary>loop: the sound plays until it is stopped.</summary>
    public static AudioItem PlaySound(string soundName, bool loop = false)
    {
        // With withoutClip true a missing clip still yields an item with no clip; AudioItem ends
        // it on its first Update and runs onFinish, so callers never get null.
        return Keep(Play(SOUNDS_PATH, soundName, loop, 1f, true));
    }

    public static AudioItem PlayVoice(string voiceName)
    {
        return Keep(Play(VOICES_PATH, voiceName, false, 1f, true));
    }

    /// <summary>Stops every sound or voice of this name.</summary>
    public static void StopSound(string soundName)
    {
        foreach (AudioItem item in s_sounds)
        {
            if (item != null && item.name == soundName)
            {
                item.Stop();
            }
        }
        // Stop only schedules destruction, so items are matched by name here; destroyed items
        // compare equal to null and are dropped too.
        s_sounds.RemoveAll(item => item == null || item.name == soundName);
    }

    /// <summary>Forgets the loaded clips that nothing plays any more.</summary>
    public static void UnloadUnusedData()
    {
        s_sounds.RemoveAll(item => item == null || !item.playing);
        // Once the list is pruned, each clip still played by a sound, the music or the internoise
        // counts as used; a null added for an empty slot matches nothing, since only found clips
        // are cached.
        List<AudioClip> used = s_sounds.ConvertAll(item => item.clip);
        used.Add(s_music != null ? s_music.clip : null);
        used.Add(s_internoise != null ? s_internoise.clip : null);
        // The keys are copied because removing entries while enumerating the dictionary would
        // throw.
        foreach (string path in new List<string>(s_clips.Keys))
        {
            if (!used.Contains(s_clips[path]))
            {
                s_clips.Remove(path);
            }
        }
    }

    public static void UseUnlockedMusic(bool use)
    {
        s_useUnlockedMusic = use;
    }

    public static void ResetUnlockedMusic()
    {
        s_unlockedMusic.Clear();
    }

    private static AudioItem Keep(AudioItem item)
    {
        // Destroyed items are pruned on each add, so the list does not grow with finished sounds.
        s_sounds.RemoveAll(sound => sound == null);
        s_sounds.Add(item);
        return item;
    }

    private static AudioItem Play(string folder, string name, bool loop, float volume, bool withoutClip)
    {
        AudioClip clip;
        // A cached clip that Unity has since destroyed compares equal to null and is loaded again.
        if (!s_clips.TryGetValue(folder + name, out clip) || clip == null)
        {
            clip = Resources.Load(folder + name, typeof(AudioClip)) as AudioClip;
            if (clip == null)
            {
                Debug.LogWarning("AudioSystem: no clip " + folder + name);
                if (!withoutClip)
                {
                    return null;
                }
            }
            else
            {
                s_clips[folder + name] = clip;
            }
        }

        // The root is created lazily and again whenever the previous one has been destroyed.
        if (s_root == null)
        {
            s_root = new GameObject("AudioSystem");
        }
        return AudioItem.Create(name, clip, loop, volume, s_root.transform);
    }

    private static void SetMute(bool mute)
    {
        muted = mute;
        // Destroyed items are pruned first, so the loop only sets mute on live ones.
        s_sounds.RemoveAll(item => item == null);
        foreach (AudioItem item in s_sounds)
        {
            item.mute = mute;
        }
        if (s_music != null)
        {
            s_music.mute = mute;
        }
        if (s_internoise != null)
        {
            s_internoise.mute = mute;
        }
    }
}
