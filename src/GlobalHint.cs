using System;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalHint
{
    public static bool NeedCollectGameInfo { get; set; }

    public static void RegisterMiniQuestInfo(string sceneName, string objectName, string stateName, bool flag = false)
    {
        throw new NotImplementedException("issue 7");
    }
}
