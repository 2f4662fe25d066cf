using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the hint needs to know of the game. Scenes register the mini quests they hold: an object
/// of a scene stays to be done until its state is set (or, inverted, while it is set).
/// </summary>
public static class GlobalHint
{
    static Dictionary<string, Dictionary<string, KeyValuePair<string, bool>>> s_miniQuests = new Dictionary<string, Dictionary<string, KeyValuePair<string, bool>>>();

    /// <summary>
    /// Set while scenes are loaded only to collect this information; they then skip their
    /// tutorials.
    /// </summary>
    public static bool NeedCollectGameInfo { get; private set; }

    public static void RegisterMiniQuestInfo(string sceneName, string objectName, string stateName, bool inverted = false)
    {
        Dictionary<string, KeyValuePair<string, bool>> quests;
        if (!s_miniQuests.TryGetValue(sceneName, out quests))
        {
            quests = new Dictionary<string, KeyValuePair<string, bool>>();
            s_miniQuests[sceneName] = quests;
        }

        quests[objectName] = new KeyValuePair<string, bool>(stateName, inverted);
    }
}
