using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MobileMovie : Movie
{
    public abstract void ClearSubtitles();

    public abstract void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize);

    public abstract bool LoadSubtitles(string fileName);

    public bool m_isPlaying;

    public System.Action m_onFinish;

    public System.Action m_onStart;

    public void OnTouchEnded(TouchEventArgs args)
    {
        throw new NotImplementedException("issue 5");
    }

    public abstract void Play();

    public abstract void PlayWithOutStartEndExtension();

    public abstract void SetSubtitles(string text);

    public abstract void ShowDialogGUI();

    public abstract void Stop();
}
