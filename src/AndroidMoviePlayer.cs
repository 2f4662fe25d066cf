using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidMoviePlayer : MonoBehaviourEx
{
    public void Pause(bool pause)
    {
        throw new NotImplementedException("issue 5");
    }
}
