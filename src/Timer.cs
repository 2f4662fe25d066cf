using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts timeToFire down by Time.deltaTime each frame and calls onFire when it runs out. A cyclic
/// timer then starts its time again; a one-shot timer removes itself.
/// </summary>
public class Timer : MonoBehaviour
{
    private float m_time;
    private bool m_cyclic;

    public void Init(float time, Action<Timer> callback, bool cyclic)
    {
        m_time = time;
        m_cyclic = cyclic;
        timeToFire = time;
        onFire = callback;
    }

    public Action<Timer> onFire;

    /// <summary>
    /// Seconds left until the timer fires; setting it restarts or delays the countdown.
    /// </summary>
    public float timeToFire;

    private void Update()
    {
        timeToFire -= Time.deltaTime;
        if (timeToFire <= 0)
        {
            if (m_cyclic)
            {
                timeToFire += m_time;
            }
            else
            {
                Destroy(this);
            }

            if (onFire != null)
            {
                onFire(this);
            }
        }
    }
}
