using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene whose objects are searched for; once all are found it is complete, kept in GameState
/// as "name_complete". The scene itself goes on (what opens then is the subclass's).
/// </summary>
public class HiddenObjectScene : Scene
{
    public virtual void OnComplete()
    {
        GameState.Set(name + "_complete", true);
    }
}
