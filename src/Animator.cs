using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track of an element in a composition: the part of its owner's timeline the element lives
/// in, once played. Also keeps named float parameters set by the game for its animation states.
/// </summary>
public class Animator : MonoBehaviour
{
    private float m_lifeStart;
    private float m_lifeEnd;
    private bool m_playing;
    private Dictionary<string, float> m_floats = new Dictionary<string, float>();

    public void Play()
    {
        m_playing = true;
    }

    public void SetFloat(string name, float value)
    {
        m_floats[name] = value;
    }

    public float GetFloat(string name)
    {
        float value;
        m_floats.TryGetValue(name, out value);
        return value;
    }

    public void SetLifeTime(float start, float end)
    {
        m_lifeStart = start;
        m_lifeEnd = end;
    }

    /// <summary>
    /// Whether a played track lives at the time of its owner's timeline (both ends included).
    /// </summary>
    internal bool IsAlive(float time)
    {
        return m_playing && time >= m_lifeStart && time <= m_lifeEnd;
    }
}
