using System;
using System.Collections.Generic;
using UnityEngine;

public static class AudioSystem
{
    public static bool AudioEnabled { get; set; }

    public static float MusicVolume { get; set; }

    public static void Mute()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void PlayInternoise(string name)
    {
        throw new NotImplementedException("issue 5");
    }

    public static AudioItem PlayMusic(string musicName)
    {
        throw new NotImplementedException("issue 5");
    }

    public static AudioItem PlaySound(string soundName, bool flag = false)
    {
        throw new NotImplementedException("issue 5");
    }

    public static void StopInternoise()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void StopMusic()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void StopSound(string soundName)
    {
        throw new NotImplementedException("issue 5");
    }

    public static void UnloadUnusedData()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void UnMute()
    {
        throw new NotImplementedException("issue 5");
    }

    public static void UseUnlockedMusic(bool use)
    {
        throw new NotImplementedException("issue 5");
    }
}
