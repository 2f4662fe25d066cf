using System;
using System.Collections.Generic;
using UnityEngine;

public class Screen : GameContainer
{
    public virtual void Awake()
    {
        throw new NotImplementedException("issue 5");
    }

    public ColorPlane m_inputBlocker;

    public ScreenStack m_screenStack;

    public virtual void OnBecameTop()
    {
        throw new NotImplementedException("issue 5");
    }

    public virtual void OnLeave()
    {
        throw new NotImplementedException("issue 5");
    }

    public virtual void OnResignTop()
    {
        throw new NotImplementedException("issue 5");
    }

    public Movie PlayMovie(string movieName, float duration, System.Action onStart)
    {
        throw new NotImplementedException("issue 5");
    }

    public Movie PlayMovie(string movieName, float duration, string subtitles, System.Action onStart)
    {
        throw new NotImplementedException("issue 5");
    }

    public AudioItem PlaySound(string soundName, bool close = false)
    {
        throw new NotImplementedException("issue 5");
    }

    public void PlayVoice(string voiceName)
    {
        throw new NotImplementedException("issue 5");
    }

    public void ResetUnlockedMusic()
    {
        throw new NotImplementedException("issue 5");
    }

    public ScreenStack screenStack { get; set; }

    public virtual void Start()
    {
        throw new NotImplementedException("issue 5");
    }

    public void StopSound(string soundName)
    {
        throw new NotImplementedException("issue 5");
    }

    public void StopVoice(string voiceName)
    {
        throw new NotImplementedException("issue 5");
    }

    public static int width { get; set; }
}
