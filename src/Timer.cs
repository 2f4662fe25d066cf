using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour
{
    public void Init(float time, Action<Timer> callback, bool cyclic)
    {
        throw new NotImplementedException("issue 4");
    }

    public Action<Timer> onFire { get; set; }

    public float timeToFire { get; set; }
}
