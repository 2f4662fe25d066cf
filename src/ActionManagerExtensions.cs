using System;
using System.Collections.Generic;
using UnityEngine;

public static class ActionManagerExtensions
{
    public static Actions.ActionManager GetActionManager(this Transform transform)
    {
        throw new NotImplementedException("issue 4");
    }
}
