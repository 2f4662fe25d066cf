using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen is the root of a loaded level (its GameObject is named after the level). It joins
/// App.screenStack when it awakes; the screen it covers resigns the top and is frozen by
/// App.LoadScreen. Sounds played through the screen stop when it is popped or cleared.
/// </summary>
public class Screen : GameContainer
{
    // In front of the screen's own elements; the ray from App starts at z -10000.
    private const float INPUT_BLOCKER_Z = -2000f;

    /// <summary>
    /// Transparent plane over the whole screen; hidden at start, it catches every click while shown.
    /// </summary>
    protected ColorPlane m_inputBlocker;

    protected ScreenStack m_screenStack;

    private List<AudioItem> m_sounds = new List<AudioItem>();

    public ScreenStack screenStack
    {
        get { return m_screenStack; }
    }

    public virtual void Awake()
    {
        m_inputBlocker = ColorPlane.Create("input_blocker", new Vector2(App.ScreenWidth, App.ScreenHeight));
        m_inputBlocker.color = new Color(0f, 0f, 0f, 0f);
        m_inputBlocker.transform.parent = transform;
        m_inputBlocker.transform.localPosition = new Vector3(0f, 0f, INPUT_BLOCKER_Z);
        m_inputBlocker.Hide();

        m_screenStack = App.screenStack;
        m_screenStack.Push(this);
        LoadingAnimation.HideLoadingAnim();
    }

    public virtual void Start()
    {
    }

    /// <summary>The screen above this one has left; this one is top again.</summary>
    public virtual void OnBecameTop()
    {
    }

    /// <summary>Another screen has been put above this one.</summary>
    public virtual void OnResignTop()
    {
    }

    /// <summary>The screen is leaving the stack; it is destroyed next.</summary>
    public virtual void OnLeave()
    {
    }

    public Movie PlayMovie(string movieName, float duration, System.Action onStart)
    {
        return PlayMovie(movieName, duration, null, onStart);
    }

    /// <summary>
    /// The movie plays in front of everything; onStart runs when playback starts and the returned
    /// movie's onFinish when it ends. The duration is the movie's own length, known to the player.
    /// </summary>
    public Movie PlayMovie(string movieName, float duration, string subtitles, System.Action onStart)
    {
        AndroidMovie movie = subtitles == null
            ? AndroidMovie.Create(movieName, CancelMovieAction.None, true)
            : AndroidMovie.Create(movieName, CancelMovieAction.None, true, subtitles);
        // The movie goes with the screen when a level load clears it.
        movie.transform.parent = transform;
        movie.m_onStart = onStart;
        movie.m_isPlaying = true;
        movie.Play();
        return movie;
    }

    /// <summary>
    /// close: the sound is a closed loop, it plays until it is stopped.
    /// </summary>
    public AudioItem PlaySound(string soundName, bool close = false)
    {
        return Keep(AudioSystem.PlaySound(soundName, close));
    }

    public void StopSound(string soundName)
    {
        foreach (AudioItem item in m_sounds.ToArray())
        {
            if (item != null && item.name == soundName)
            {
                item.Stop();
            }
        }
        m_sounds.RemoveAll(item => item == null || item.name == soundName);
    }

    public void PlayVoice(string voiceName)
    {
        Keep(AudioSystem.PlayVoice(voiceName));
    }

    public void StopVoice(string voiceName)
    {
        StopSound(voiceName);
    }

    public void ResetUnlockedMusic()
    {
        AudioSystem.ResetUnlockedMusic();
    }

    private AudioItem Keep(AudioItem item)
    {
        m_sounds.RemoveAll(sound => sound == null);
        m_sounds.Add(item);
        return item;
    }

    public override void Destroy()
    {
        foreach (AudioItem item in m_sounds)
        {
            if (item != null)
            {
                item.Stop();
            }
        }
        m_sounds.Clear();
        base.Destroy();
    }
}
