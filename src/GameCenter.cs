using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCenter
{
    public bool authenticated { get; set; }

    public Action<bool> authenticateFinish { get; set; }

    public static GameCenter instance { get; set; }

    public void ShowAchievementsBoard()
    {
        throw new NotImplementedException("issue 8");
    }

    public void TryAuthenticate()
    {
        throw new NotImplementedException("issue 8");
    }
}
