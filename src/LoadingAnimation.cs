using System;
using System.Collections.Generic;
using UnityEngine;

public static class LoadingAnimation
{
    public static void ShowLoadingAnim(bool flag, bool show)
    {
        throw new NotImplementedException("issue 5");
    }
}
