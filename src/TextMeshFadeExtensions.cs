using System;
using System.Collections.Generic;
using UnityEngine;

public static class TextMeshFadeExtensions
{
    public static void FadeInOldWay(this TextMesh textMesh, float to, float time)
    {
        throw new NotImplementedException("issue 4");
    }

    public static void FadeOutOldWay(this TextMesh textMesh, float time)
    {
        throw new NotImplementedException("issue 4");
    }
}
