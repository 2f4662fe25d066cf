using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A movie played full screen by the phone's native player; subclasses talk to the player.
/// </summary>
public abstract class MobileMovie : Movie
{
    public abstract void ClearSubtitles();

    public abstract void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize);

    public abstract bool LoadSubtitles(string fileName);

    /// <summary>
    /// A touch on a playing movie brings up the player's dialog.
    /// </summary>
    public void OnTouchEnded(TouchEventArgs args)
    {
        if (m_isPlaying)
        {
            ShowDialogGUI();
        }
    }

    public abstract void Play();

    public abstract void PlayWithOutStartEndExtension();

    public abstract void SetSubtitles(string text);

    public abstract void ShowDialogGUI();

    public abstract void Stop();
}
