using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A close-up that opens as a screen over its room. A click outside its frame closes it; a
/// disabled zoom closes for good and its link in the room hides.
/// </summary>
public class ZoomScene : Scene
{
    // In front of the room and of its input blocker.
    public const float ZOOM_Z = -3000;

    QuestScene m_room;
    bool m_closed;
    bool m_isNeededVisit;

    /// <summary>
    /// The frame of the close-up, centred on the screen; each size variant gives its own.
    /// </summary>
    protected virtual Vector2 frameSize
    {
        get { return new Vector2(App.ScreenWidth, App.ScreenHeight); }
    }

    /// <summary>
    /// Set while the zoom still holds something the player must come back for.
    /// </summary>
    public bool isNeededVisit
    {
        get { return m_isNeededVisit; }
        set { m_isNeededVisit = value; }
    }

    public override void Awake()
    {
        base.Awake();
        m_room = QuestScene.room;

        Vector3 pos = transform.localPosition;
        pos.z = (m_room != null ? m_room.transform.position.z : 0) + ZOOM_Z;
        transform.localPosition = pos;

        GameObject closeObject = new GameObject("zone_close_zoom");
        closeObject.transform.parent = transform;
        closeObject.transform.localPosition = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, 100);
        ActiveZone closeZone = closeObject.AddComponent<ActiveZone>();
        closeObject.AddComponent<BoxCollider>().size = new Vector3(App.ScreenWidth * 2, App.ScreenHeight * 2, 1);
        closeZone.onMouseClick += OnCloseZoneClick;
    }

    public override void Start()
    {
        base.Start();
        if (m_room != null)
        {
            m_room.ZoomOpened(this);
        }
    }

    protected override bool canReturn
    {
        get { return true; }
    }

    /// <summary>
    /// The way back from a close-up is to its room.
    /// </summary>
    protected override void Return()
    {
        Close();
    }

    void OnCloseZoneClick(MouseResponder responder)
    {
        Vector2 mouse = App.mousePosition2D;
        Vector2 half = frameSize / 2;
        bool inside = Mathf.Abs(mouse.x - App.ScreenWidth / 2f) < half.x && Mathf.Abs(mouse.y - App.ScreenHeight / 2f) < half.y;
        if (!inside && (GenericPanel<InventoryPanel>.instance == null || GenericPanel<InventoryPanel>.instance.activeTool == null))
        {
            Close();
        }
    }

    /// <summary>
    /// Leaves the close-up: the room is on top again and revalidates through OnZoomClose.
    /// </summary>
    public void Close()
    {
        if (m_closed)
        {
            return;
        }

        m_closed = true;
        App.s_zoomsStack.Remove(name);
        App.screenStack.Pop(this);
        if (m_room != null)
        {
            m_room.ZoomClosed(this);
        }
    }

    public void CloseAt(float time)
    {
        AddTimer(time, t => Close());
    }

    /// <summary>
    /// Nothing is left to do here: the zoom closes and cannot be opened again.
    /// </summary>
    public void Disable()
    {
        GameState.Set(name + "_disabled", true);
        Close();
    }

    public void DisableAt(float time)
    {
        AddTimer(time, t => Disable());
    }

    public CompositeTask MakeCompositeTask(string key, params Task[] tasks)
    {
        return new CompositeTask(key, tasks);
    }
}
