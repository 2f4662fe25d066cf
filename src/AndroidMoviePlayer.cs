using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The movie player object a scene tags "android_movie"; it stops while the game is paused.
/// </summary>
public class AndroidMoviePlayer : MonoBehaviourEx
{
    public void Pause(bool pause)
    {
        if (pause)
        {
            Freeze();
        }
        else
        {
            UnFreeze();
        }
    }
}
