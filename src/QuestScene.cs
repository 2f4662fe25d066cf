using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A room of the quest: links to zooms that open as screens over it, random idle animations and,
/// for a picture wider than the screen, scrolling with the zones at its left and right edges.
/// </summary>
public class QuestScene : Scene
{
    public const float ZOOM_OUT_TIME = 0.3f;
    public const float MAX_ZOOM = 2f;

    static QuestScene s_room;

    public ColorPlane m_movieFade;

    public ActiveZone m_zoneScrolledLeft;

    public ActiveZone m_zoneScrolledRight;

    bool m_scrolled;
    Dictionary<string, ActiveZone> m_zoomLinks = new Dictionary<string, ActiveZone>();

    /// <summary>
    /// The room the zooms open over.
    /// </summary>
    public static QuestScene room
    {
        get { return s_room; }
    }

    /// <summary>
    /// Set for a room whose picture is wider than the screen: it starts centred and scrolls.
    /// </summary>
    public bool scrolled
    {
        get { return m_scrolled; }
        set { m_scrolled = value; }
    }

    public override void Awake()
    {
        base.Awake();
        s_room = this;

        if (m_movieFade != null)
        {
            m_movieFade.Hide();
        }

        if (m_zoneScrolledLeft != null)
        {
            SetArrowZone(ZoneScrollType.Left, m_zoneScrolledLeft);
            m_zoneScrolledLeft.cursor = Cursor.Type.MoveLeft;
            m_zoneScrolledLeft.onMouseClick += r => ScrollTo(Vector2.zero, () => ScrollLeftEndAction());
        }

        if (m_zoneScrolledRight != null)
        {
            SetArrowZone(ZoneScrollType.Right, m_zoneScrolledRight);
            m_zoneScrolledRight.cursor = Cursor.Type.MoveRight;
            m_zoneScrolledRight.onMouseClick += r => ScrollTo(contentSize, () => ScrollRightEndAction());
        }
    }

    public override void Start()
    {
        base.Start();
        IngamePanel.Show();

        if (Profiles.current != null)
        {
            Profiles.current.lastLevel = name;
        }

        if (m_scrolled)
        {
            ScrollTo(contentSize / 2, false);
        }
        else
        {
            ValidateZoneScrolledVisible();
        }
    }

    /// <summary>
    /// A click opens the zoom level as a screen over this room, unless the zoom is disabled.
    /// </summary>
    public void CreateZoomLink(ActiveZone zone, string zoomName)
    {
        zone.cursor = Cursor.Type.Zoom;
        m_zoomLinks[zoomName] = zone;
        if (GameState.Has(zoomName + "_disabled"))
        {
            zone.Hide();
        }

        zone.onMouseClick += responder =>
        {
            if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null)
            {
                return;
            }

            if (!GameState.Has(zoomName + "_disabled"))
            {
                App.s_zoomsStack.Add(zoomName);
                App.LoadScreen(zoomName);
            }
        };
    }

    protected virtual void OnZoomOpen(ZoomScene zoom)
    {
    }

    public virtual void OnZoomClose(ZoomScene zoom)
    {
    }

    internal void ZoomOpened(ZoomScene zoom)
    {
        OnZoomOpen(zoom);
    }

    internal void ZoomClosed(ZoomScene zoom)
    {
        ActiveZone link;
        if (GameState.Has(zoom.name + "_disabled") && m_zoomLinks.TryGetValue(zoom.name, out link) && link != null)
        {
            link.Hide();
        }

        OnZoomClose(zoom);
    }

    public void PlayMusic(string musicName)
    {
        AudioSystem.PlayMusic(musicName);
    }

    /// <summary>
    /// Unlocks the track for the extras' music screen.
    /// </summary>
    public void UnlockMusic(string musicName)
    {
        if (!AudioSystem.unlockedMusic.Contains(musicName))
        {
            AudioSystem.unlockedMusic.Add(musicName);
        }
    }

    public void PlayRandomAnimations(List<CompositionSequence> animations)
    {
        PlayRandomAnimations(animations, new Vector2(3.0f, 8.0f));
    }

    /// <summary>
    /// Each animation plays, hides when done and plays again after a random delay in the range.
    /// </summary>
    public void PlayRandomAnimations(List<CompositionSequence> animations, Vector2 delayRange)
    {
        foreach (CompositionSequence animation in animations)
        {
            PlayRandomAnimation(animation, delayRange);
        }
    }

    void PlayRandomAnimation(CompositionSequence animation, Vector2 delayRange)
    {
        animation.StopAndHide();
        AddTimer(Randomizer.Float(delayRange.x, delayRange.y), t =>
        {
            if (animation == null)
            {
                return;
            }

            animation.onFinish = a => PlayRandomAnimation(animation, delayRange);
            animation.ShowAndPlay();
        });
    }

    public void PlaySoundAt(string soundName, float delay)
    {
        AddTimer(delay, t => PlaySound(soundName));
    }

    public void SetLightEnable(List<Light> lights, bool enable)
    {
        foreach (Light light in lights)
        {
            light.enabled = enable;
        }
    }

    protected virtual void ScrollLeftEndAction()
    {
        ValidateZoneScrolledVisible();
    }

    protected virtual void ScrollRightEndAction()
    {
        ValidateZoneScrolledVisible();
    }

    protected virtual void ScrollTopEndAction()
    {
        ValidateZoneScrolledVisible();
    }

    protected virtual void ScrollBottomEndAction()
    {
        ValidateZoneScrolledVisible();
    }

    public void SimpleScrollTo(Vector2 position, float time)
    {
        ScrollTo(position, time);
    }

    protected override void OnScrolled()
    {
        ValidateZoneScrolledVisible();
    }

    /// <summary>
    /// The left and right zones stay on the screen's edges and show only while the picture can
    /// still scroll that way.
    /// </summary>
    public void ValidateZoneScrolledVisible()
    {
        float x = transform.localPosition.x;
        float minX = App.ScreenWidth - contentSize.x;
        ValidateZoneScrolled(m_zoneScrolledLeft, ZoneScrollType.Left, x < 0);
        ValidateZoneScrolled(m_zoneScrolledRight, ZoneScrollType.Right, x > minX);
    }

    void ValidateZoneScrolled(ActiveZone zone, ZoneScrollType type, bool canScroll)
    {
        if (zone == null)
        {
            return;
        }

        Vector3 pos = zone.transform.localPosition;
        pos.x = -transform.localPosition.x + (type == ZoneScrollType.Left ? 0 : App.ScreenWidth);
        zone.transform.localPosition = pos;
        if (canScroll)
        {
            zone.Show();
        }
        else
        {
            zone.Hide();
        }
    }

    /// <summary>
    /// A pinch over the room zooms it in or out, up to MAX_ZOOM, keeping the screen centre in place.
    /// </summary>
    public override void Zoom(float factor)
    {
        float old = transform.localScale.x;
        float scale = Mathf.Clamp(old * factor, 1f, MAX_ZOOM);
        Vector3 centre = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, transform.localPosition.z);
        transform.localPosition = centre - (centre - transform.localPosition) * (scale / old);
        transform.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// Brings a zoomed-in room back to its whole view, then calls back.
    /// </summary>
    public void ZoomOut(System.Action onFinish)
    {
        if (transform.localScale == Vector3.one)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }

        // The view's centre, in the room's own units, stays the centre of the whole view.
        Vector2 centre = (new Vector2(App.ScreenWidth / 2f, App.ScreenHeight / 2f) - (Vector2)transform.localPosition) / transform.localScale.x;
        RunAction(Actions.Sequence.Create(
            Actions.ScaleTo.Create(ZOOM_OUT_TIME, 1f),
            Actions.CallFunc.Create(() =>
            {
                ScrollTo(centre, 0f);
                if (onFinish != null)
                {
                    onFinish();
                }
            })));
    }

    public void ZoomOutAndScrollToCenter(System.Action onFinish)
    {
        ZoomOut(() => ScrollTo(contentSize / 2, onFinish));
    }
}
