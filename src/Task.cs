using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of a scene's quest. A completed task is kept in GameState under its key, so the scene
/// can rebuild its finished state when the level loads again.
/// </summary>
public class Task
{
    protected string m_key;
    bool m_complete;

    /// <summary>
    /// Every task a composite watches; run once when this task becomes complete.
    /// </summary>
    internal Action<Task> completed;

    internal ActiveZone zone;

    public Task(string key)
    {
        m_key = key;
        m_complete = key != null && GameState.Has(key);
    }

    public bool complete
    {
        get { return m_complete; }
    }

    internal void Complete()
    {
        if (m_complete)
        {
            return;
        }

        m_complete = true;
        if (m_key != null)
        {
            GameState.Set(m_key, true);
        }

        if (completed != null)
        {
            completed(this);
        }
    }
}
