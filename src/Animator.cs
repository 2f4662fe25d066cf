using System;
using System.Collections.Generic;
using UnityEngine;

public class Animator : MonoBehaviour
{
    public void Play()
    {
        throw new NotImplementedException("issue 3");
    }

    public void SetFloat(string name, float value)
    {
        throw new NotImplementedException("issue 3");
    }

    public void SetLifeTime(float start, float end)
    {
        throw new NotImplementedException("issue 3");
    }
}
