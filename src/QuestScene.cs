using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestScene : Scene
{
    public void CreateZoomLink(ActiveZone zone, string zoomName)
    {
        throw new NotImplementedException("issue 7");
    }

    public ColorPlane m_movieFade;

    public ActiveZone m_zoneScrolledLeft;

    public ActiveZone m_zoneScrolledRight;

    public virtual void OnZoomClose(ZoomScene zoom)
    {
        throw new NotImplementedException("issue 7");
    }

    protected virtual void OnZoomOpen(ZoomScene zoom)
    {
        throw new NotImplementedException("issue 7");
    }

    public void PlayMusic(string musicName)
    {
        throw new NotImplementedException("issue 7");
    }

    public void PlayRandomAnimations(List<CompositionSequence> animations)
    {
        throw new NotImplementedException("issue 7");
    }

    public void PlayRandomAnimations(List<CompositionSequence> animations, Vector2 delayRange)
    {
        throw new NotImplementedException("issue 7");
    }

    public void PlaySoundAt(string soundName, float delay)
    {
        throw new NotImplementedException("issue 7");
    }

    public virtual void ScrollBottomEndAction()
    {
        throw new NotImplementedException("issue 7");
    }

    public bool scrolled { get; set; }

    protected virtual void ScrollLeftEndAction()
    {
        throw new NotImplementedException("issue 7");
    }

    protected virtual void ScrollRightEndAction()
    {
        throw new NotImplementedException("issue 7");
    }

    public virtual void ScrollTopEndAction()
    {
        throw new NotImplementedException("issue 7");
    }

    public void SetLightEnable(List<Light> lights, bool enable)
    {
        throw new NotImplementedException("issue 7");
    }

    public void SimpleScrollTo(Vector2 position, float time)
    {
        throw new NotImplementedException("issue 7");
    }

    public void UnlockMusic(string musicName)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ValidateZoneScrolledVisible()
    {
        throw new NotImplementedException("issue 7");
    }

    public void ZoomOut(System.Action onFinish)
    {
        throw new NotImplementedException("issue 7");
    }

    public void ZoomOutAndScrollToCenter(System.Action onFinish)
    {
        throw new NotImplementedException("issue 7");
    }
}
