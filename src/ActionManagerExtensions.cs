using System;
using System.Collections.Generic;
using UnityEngine;

public static class ActionManagerExtensions
{
    /// <summary>
    /// The ActionManager of the transform's GameObject, added on first use.
    /// </summary>
    public static Actions.ActionManager GetActionManager(this Transform transform)
    {
        Actions.ActionManager actionManager = transform.GetComponent<Actions.ActionManager>();
        if (actionManager == null)
        {
            actionManager = transform.gameObject.AddComponent<Actions.ActionManager>();
        }
        return actionManager;
    }
}
