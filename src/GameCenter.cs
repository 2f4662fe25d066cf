using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The sign-in service of the platform (Social), for the achievements board.</summary>
public class GameCenter
{
    private static GameCenter s_instance;

    public static GameCenter instance
    {
        get
        {
            if ( s_instance == null ) s_instance = new GameCenter();
            return s_instance;
        }
    }

    /// <summary>Called with the result when an authentication started by TryAuthenticate ends.</summary>
    public Action<bool> authenticateFinish { get; set; }

    public bool authenticated
    {
        get { return Social.localUser.authenticated; }
    }

    public void TryAuthenticate()
    {
        Social.localUser.Authenticate(success => {
            if ( authenticateFinish != null ) authenticateFinish(success);
        });
    }

    public void ShowAchievementsBoard()
    {
        Social.ShowAchievementsUI();
    }
}
