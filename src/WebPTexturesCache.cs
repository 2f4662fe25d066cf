using System;
using System.Collections.Generic;
using UnityEngine;

public static class WebPTexturesCache
{
    public static Texture GetTextureEx(string path)
    {
        throw new NotImplementedException("issue 2");
    }
}
