using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Textures by their Resources path, loaded once.</summary>
public static class WebPTexturesCache
{
    private static Dictionary<string, Texture> s_textures = new Dictionary<string, Texture>();

    /// <summary>The texture at the path, null when there is none.</summary>
    public static Texture GetTextureEx(string path)
    {
        Texture texture;
        if ( !s_textures.TryGetValue(path, out texture) || texture == null )
        {
            texture = Resources.Load(path, typeof(Texture)) as Texture;
            if ( texture != null ) s_textures[path] = texture;
        }
        return texture;
    }
}
