using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the hint needs to know of the game. Scenes register the mini quests they hold: an object
/// of a scene stays to be done while its state is true. The book's "need"/"can" flags and the
/// spyglass's inverted code flag alike are set false to end their hint.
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

    /// <summary>
    /// Where the scene's first mini quest that still stands is: its object's position, with its
    /// state name as the key of its tip.
    /// </summary>
    public static Vector2? StandingMiniQuest(Scene scene, out string tipKey)
    {
        tipKey = null;
        Dictionary<string, KeyValuePair<string, bool>> quests;
        if (s_miniQuests.TryGetValue(scene.name, out quests))
        {
            foreach (KeyValuePair<string, KeyValuePair<string, bool>> quest in quests)
            {
                Transform target = scene.GetObject<Transform>(quest.Key, true);
                if (target != null && (bool)GameState.Get(quest.Value.Key, false))
                {
                    tipKey = quest.Value.Key;
                    return target.position;
                }
            }
        }

        return null;
    }
}
