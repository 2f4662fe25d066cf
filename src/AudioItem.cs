using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioItem
{
    public float length { get; set; }

    public Action<AudioItem> onFinish { get; set; }

    public float time { get; set; }
}
