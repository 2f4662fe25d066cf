using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading animation shown while a level (or a screen) loads; it goes once the load has run,
/// at the next frame.
/// </summary>
public static class LoadingAnimation
{
    private static GameObject s_animation;

    public static void ShowLoadingAnim(bool level, bool show)
    {
        if (!show || s_animation != null)
        {
            return;
        }
        GameObject animation = new GameObject(level ? "loading_level" : "loading_screen");
        animation.AddComponent<Timer>().Init(0f, timer => UnityEngine.Object.Destroy(animation), false);
        s_animation = animation;
    }
}
