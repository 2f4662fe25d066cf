using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Completed by dropping the named tool on the trigger zone.
/// </summary>
public class ApplyToolTask : Task
{
    string m_toolName;
    ActiveZone m_trigger;

    internal Action<Task> onApply;
    internal bool closeInventory;

    public ApplyToolTask(string key, string toolName, ActiveZone trigger) : base(key)
    {
        m_toolName = toolName;
        m_trigger = trigger;
    }

    public string toolName
    {
        get { return m_toolName; }
    }

    public ActiveZone trigger
    {
        get { return m_trigger; }
    }
}
