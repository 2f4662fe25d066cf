using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One playing sound: an AudioSource on its own object, named after the sound. When the sound
/// ends by itself onFinish runs and the object goes; a stopped sound goes without onFinish. An
/// item without a clip ends at once.
/// </summary>
public class AudioItem : MonoBehaviour
{
    private AudioSource m_source;
    private bool m_ended;

    public Action<AudioItem> onFinish;

    public float length
    {
        get { return m_source.clip != null ? m_source.clip.length : 0f; }
    }

    public float time
    {
        get { return m_source.time; }
    }

    public AudioClip clip
    {
        get { return m_source.clip; }
    }

    public bool playing
    {
        get { return !m_ended && m_source.isPlaying; }
    }

    public float volume
    {
        set { m_source.volume = value; }
    }

    public bool mute
    {
        set { m_source.mute = value; }
    }

    public static AudioItem Create(string name, AudioClip clip, bool loop, float volume, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        AudioItem item = gameObject.AddComponent<AudioItem>();
        item.m_source = gameObject.AddComponent<AudioSource>();
        item.m_source.clip = clip;
        item.m_source.loop = loop;
        item.m_source.volume = volume;
        item.m_source.mute = AudioSystem.muted;
        if (clip != null)
        {
            item.m_source.Play();
        }
        return item;
    }

    public void Stop()
    {
        if (!m_ended)
        {
            m_ended = true;
            m_source.Stop();
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (!m_ended && !m_source.isPlaying)
        {
            m_ended = true;
            Destroy(gameObject);
            if (onFinish != null)
            {
                onFinish(this);
            }
        }
    }
}
