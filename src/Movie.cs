using System;
using System.Collections.Generic;
using UnityEngine;

public class Movie : MonoBehaviourEx
{
    public System.Action onFinish { get; set; }
}
