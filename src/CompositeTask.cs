/*
 * Groups tasks under one key. It listens to the completed event of each task and completes itself
 * once every one of them is complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Complete when all of its tasks are; onComplete runs when the last of them completes.
/// </summary>
public class CompositeTask : Task
{
    public Action<Task> onComplete;

    List<Task> m_tasks;

    public CompositeTask(string key, Task[] tasks) : base(null)
    {
        m_key = key;
        m_tasks = new List<Task>(tasks);

        foreach (Task task in m_tasks)
        {
            task.completed += OnTaskComplete;
        }

        // If the array is empty or every task is already complete, it completes here, before
        // onComplete can be set, so onComplete is not called.
        if (AllComplete())
        {
            Complete();
        }
    }

    bool AllComplete()
    {
        foreach (Task task in m_tasks)
        {
            if (!task.complete)
            {
                return false;
            }
        }

        return true;
    }

    void OnTaskComplete(Task task)
    {
        // The complete check stops later events from completing it twice.
        if (!complete && AllComplete())
        {
            Complete();
            if (onComplete != null)
            {
                onComplete(this);
            }
        }
    }
}
