using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A movie shown over the screens. The player calls m_onStart when playback starts and
/// m_onFinish when it ends; callers hook the end through onFinish.
/// </summary>
public class Movie : MonoBehaviourEx
{
    public bool m_isPlaying;

    public System.Action m_onFinish;

    public System.Action m_onStart;

    public System.Action onFinish
    {
        get { return m_onFinish; }
        set { m_onFinish = value; }
    }
}
