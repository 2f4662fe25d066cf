using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A playable screen with quest tasks on its active zones. A completed task is kept in GameState
/// and its callback runs again, with complete set, when the level loads, so the scene rebuilds its
/// finished state.
/// </summary>
public class Scene : Screen
{
    public const float TOOL_FLY_TIME = 0.8f;
    public const float DIARY_FLY_TIME = 0.8f;

    /// <summary>
    /// Set by whoever handles a mouse-up itself, so App does not drop the active tool back.
    /// </summary>
    public static bool m_dontDropTool;

    static Scene s_current;

    public string m_returnLocationID;

    Dictionary<string, List<Task>> m_activeTasks = new Dictionary<string, List<Task>>();
    List<ApplyToolTask> m_applyTasks = new List<ApplyToolTask>();
    Dictionary<ZoneScrollType, ActiveZone> m_arrowZones = new Dictionary<ZoneScrollType, ActiveZone>();
    Dictionary<ZoneScrollType, Vector3> m_arrowZonesPos = new Dictionary<ZoneScrollType, Vector3>();
    bool m_readyToPlay = true;

    /// <summary>
    /// Tasks not yet complete, by the name of their zone.
    /// </summary>
    public Dictionary<string, List<Task>> activeTasks
    {
        get { return m_activeTasks; }
    }

    public virtual bool readyToPlay
    {
        get { return m_readyToPlay; }
        set { m_readyToPlay = value; }
    }

    public override void Awake()
    {
        base.Awake();
        s_current = this;
    }

    public override void Start()
    {
        base.Start();
        ValidateReturnButton();
    }

    public override void OnBecameTop()
    {
        base.OnBecameTop();
        s_current = this;
        ValidateReturnButton();
    }

    /// <summary>
    /// Whether the in-game return button leads anywhere from here.
    /// </summary>
    protected virtual bool canReturn
    {
        get { return !string.IsNullOrEmpty(m_returnLocationID); }
    }

    protected virtual void Return()
    {
        App.LoadLevel(m_returnLocationID);
    }

    /// <summary>
    /// The in-game return button shows only where it leads somewhere, and acts for the scene on top.
    /// </summary>
    void ValidateReturnButton()
    {
        if (IngamePanel.instance == null || IngamePanel.instance.btnReturn == null)
        {
            return;
        }

        Button button = IngamePanel.instance.btnReturn;
        button.onMouseClick -= OnReturnClick;
        button.onMouseClick += OnReturnClick;
        button.visible = canReturn;
    }

    static void OnReturnClick(MouseResponder button)
    {
        if (s_current != null && s_current.canReturn && activeTool == null)
        {
            s_current.Return();
        }
    }

    static InventoryPanel inventory
    {
        get { return GenericPanel<InventoryPanel>.instance; }
    }

    static Tool activeTool
    {
        get { return inventory != null ? inventory.activeTool : null; }
    }

    void AddActive(ActiveZone zone, Task task)
    {
        List<Task> tasks;
        if (!m_activeTasks.TryGetValue(zone.name, out tasks))
        {
            tasks = new List<Task>();
            m_activeTasks[zone.name] = tasks;
        }
        tasks.Add(task);
        task.zone = zone;
    }

    void RemoveActive(ActiveZone zone, Task task)
    {
        List<Task> tasks;
        if (m_activeTasks.TryGetValue(zone.name, out tasks))
        {
            tasks.Remove(task);
            if (tasks.Count == 0)
            {
                m_activeTasks.Remove(zone.name);
            }
        }
    }

    string TaskKey(string kind, string what)
    {
        return name + "_" + kind + "_" + what;
    }

    /// <summary>
    /// A click on the zone takes the tool: it is added to the inventory and its object flies to its
    /// slot. A name like "tool#2" is one piece of a tool in pieces.
    /// </summary>
    public Task AddFindToolTask(string toolName, GameObject toolObject, ActiveZone zone, Action<Task> onFind)
    {
        Task task = new Task(TaskKey("find", toolName));
        if (task.complete)
        {
            zone.Hide();
            toolObject.SetActive(false);
            onFind(task);
            return task;
        }

        zone.cursor = Cursor.Type.Hand;
        AddActive(zone, task);
        zone.onMouseClick += responder =>
        {
            if (task.complete || activeTool != null)
            {
                return;
            }

            zone.Hide();
            RemoveActive(zone, task);

            int sharp = toolName.IndexOf('#');
            Tool tool = Tools.Add(sharp < 0 ? toolName : toolName.Substring(0, sharp));
            onFind(task);
            task.Complete();
            FlyToInventory(toolObject, tool);
        };
        return task;
    }

    /// <summary>
    /// The object leaves the scene and flies to the tool's slot (or the first free one) while the
    /// inventory is open; the slot fills when it arrives and the found-tool screen opens over the
    /// scene.
    /// </summary>
    void FlyToInventory(GameObject toolObject, Tool tool)
    {
        tool.flying = true;
        InventoryPanel.DoOpen();
        InventoryPanel.Reload(false);

        Vector3 target;
        if (inventory == null)
        {
            target = new Vector3(App.ScreenWidth / 2, App.ScreenHeight, -5750);
        }
        else if (!inventory.getSlotForTool(tool.name, out target))
        {
            target = inventory.getFreeSlot();
        }

        MouseResponder responder = toolObject.GetComponent<MouseResponder>();
        if (responder != null)
        {
            responder.ignoreMouse = true;
        }

        Transform toolTransform = toolObject.transform;
        Vector3 from = toolTransform.position;
        toolTransform.parent = null;
        toolTransform.position = new Vector3(from.x, from.y, target.z);

        toolTransform.GetActionManager().RunAction(Actions.Sequence.Create(
            Actions.LocalMoveTo.Create(TOOL_FLY_TIME, target),
            Actions.CallFunc.Create(() =>
            {
                Destroy(toolObject);
                tool.flying = false;
                InventoryPanel.Reload(true);
                ToolFoundScreen.Show(tool, screen => OnToolFoundFinish(tool));
            })));
    }

    /// <summary>
    /// The found-tool screen has closed: the inventory opened for the flight closes again.
    /// </summary>
    protected virtual void OnToolFoundFinish(Tool tool)
    {
        InventoryPanel.DoClose();
    }

    /// <summary>
    /// The active tool dropped on the zone: the right one completes the task while still in hand,
    /// then is used up; a wrong one goes to OnWrongTool. With closeInventory the inventory closes
    /// after the right one.
    /// </summary>
    public Task AddApplyToolTask(string toolName, ActiveZone zone, Action<Task> onApply, Cursor.Type cursor, bool closeInventory = true)
    {
        ApplyToolTask task = new ApplyToolTask(TaskKey("apply", toolName + "_" + zone.name), toolName, zone);
        if (task.complete)
        {
            onApply(task);
            return task;
        }

        task.onApply = onApply;
        task.closeInventory = closeInventory;
        zone.cursor = cursor;
        AddActive(zone, task);

        if (m_applyTasks.Count == 0)
        {
            // A tool dragged from the inventory is released over the zone without a click there.
            App.wrongToolApplying += OnToolReleased;
        }
        if (!m_applyTasks.Exists(t => t.trigger == zone))
        {
            zone.onMouseClick += responder => ApplyOn(responder);
        }
        m_applyTasks.Add(task);
        return task;
    }

    void OnToolReleased(MouseResponder responder)
    {
        if (this == null)
        {
            App.wrongToolApplying -= OnToolReleased;
            return;
        }

        if (inventory != null && !inventory.toolTakedByClick)
        {
            ApplyOn(responder);
        }
    }

    void ApplyOn(MouseResponder zone)
    {
        Tool tool = activeTool;
        if (tool == null)
        {
            return;
        }

        ApplyToolTask wrong = null;
        foreach (ApplyToolTask task in m_applyTasks)
        {
            if (task.trigger != zone || task.complete)
            {
                continue;
            }

            if (task.toolName != tool.name)
            {
                wrong = task;
                continue;
            }

            m_dontDropTool = true;
            Tools.Remove(tool.name);
            RemoveActive(task.trigger, task);
            task.onApply(task);
            task.Complete();
            inventory.DropActiveTool(false, false);
            if (task.closeInventory)
            {
                InventoryPanel.DoClose();
            }
            return;
        }

        if (wrong != null)
        {
            OnWrongTool(wrong);
        }
    }

    /// <summary>
    /// The wrong tool goes back to its slot.
    /// </summary>
    public virtual void OnWrongTool(ApplyToolTask task)
    {
        inventory.DropActiveTool(true, true);
    }

    /// <summary>
    /// A click on the zone, with no tool in hand, completes the task.
    /// </summary>
    public Task AddTriggerTask(ActiveZone zone, Action<Task> onTrigger, Cursor.Type cursor)
    {
        Task task = new Task(TaskKey("trigger", zone.name));
        if (task.complete)
        {
            onTrigger(task);
            return task;
        }

        zone.cursor = cursor;
        AddActive(zone, task);
        zone.onMouseClick += responder =>
        {
            if (task.complete || activeTool != null)
            {
                return;
            }

            RemoveActive(zone, task);
            onTrigger(task);
            task.Complete();
        };
        return task;
    }

    /// <summary>
    /// Where a hint points in this scene: the first task that can be done now, if any.
    /// </summary>
    public virtual Vector2? GlobalHintCandidate()
    {
        foreach (List<Task> tasks in activeTasks.Values)
        {
            foreach (Task task in tasks)
            {
                ApplyToolTask apply = task as ApplyToolTask;
                if (apply != null ? Tools.Have(apply.toolName) : task.zone.visible)
                {
                    return task.zone.transform.position;
                }
            }
        }

        return null;
    }

    public void CreateLevelLink(ActiveZone zone, string levelName, Cursor.Type cursor)
    {
        zone.cursor = cursor;
        zone.onMouseClick += responder =>
        {
            if (activeTool == null)
            {
                App.LoadLevel(levelName);
            }
        };
    }

    public void CreateLevelLink(string zoneName, string levelName, Cursor.Type cursor)
    {
        CreateLevelLink(GetObject<ActiveZone>(zoneName, true), levelName, cursor);
    }

    /// <summary>
    /// A minigame is a level of its own; it returns here through its m_returnLocationID.
    /// </summary>
    public void CreateMGLink(ActiveZone zone, string levelName, Cursor.Type cursor)
    {
        CreateLevelLink(zone, levelName, cursor);
    }

    public void ShowTip(string tipKey)
    {
        IngamePanel.ShowTip(Localization.GetString(tipKey, "tips"));
    }

    /// <summary>
    /// Each click with no tool in hand shows the next tip, in turn.
    /// </summary>
    public void ShowTipOnClick(ActiveZone zone, params string[] tipKeys)
    {
        int next = 0;
        zone.onMouseClick += responder =>
        {
            if (activeTool == null && tipKeys.Length > 0)
            {
                ShowTip(tipKeys[next]);
                next = (next + 1) % tipKeys.Length;
            }
        };
    }

    /// <summary>
    /// Adds the page to the journal; the element flies to the diary button and is destroyed there,
    /// or only hidden without destroy.
    /// </summary>
    public void FlyToDiary(GameElement element, string pageName, bool destroy = true)
    {
        Profiles.current.journal.AddPage(pageName);

        Vector3 target = new Vector3(0, App.ScreenHeight, element.transform.position.z);
        if (IngamePanel.instance != null && IngamePanel.instance.btnDiary != null)
        {
            target = IngamePanel.instance.btnDiary.transform.position;
            target.z = element.transform.position.z;
        }

        Vector3 from = element.transform.position;
        element.transform.parent = null;
        element.transform.position = from;
        element.RunAction(Actions.Sequence.Create(
            Actions.LocalMoveTo.Create(DIARY_FLY_TIME, target),
            Actions.CallFunc.Create(() =>
            {
                if (destroy)
                {
                    Destroy(element.gameObject);
                }
                else
                {
                    element.Hide();
                }
            })));
    }

    /// <summary>
    /// Shows the card over the scene; a click on it closes it.
    /// </summary>
    public void ShowPostCard(Sprite postCard, System.Action onClose)
    {
        m_inputBlocker.Show();
        postCard.Show();
        postCard.z = m_inputBlocker.z - 1;

        Action<MouseResponder> close = null;
        close = responder =>
        {
            postCard.onMouseClick -= close;
            postCard.Hide();
            m_inputBlocker.Hide();
            if (onClose != null)
            {
                onClose();
            }
        };
        postCard.onMouseClick += close;
    }

    /// <summary>
    /// Shows the frog and its shadow for the named animation and calls back after its duration.
    /// </summary>
    public void PlayFrogAnimation(Animator animator, Animator shadowAnimator, string animationName, float duration, System.Action onFinish)
    {
        foreach (Animator a in new Animator[] { animator, shadowAnimator })
        {
            if (a != null)
            {
                a.gameObject.SetActive(true);
                a.SetFloat(animationName, 1);
            }
        }

        AddTimer(duration, t =>
        {
            foreach (Animator a in new Animator[] { animator, shadowAnimator })
            {
                if (a != null)
                {
                    a.SetFloat(animationName, 0);
                }
            }

            if (onFinish != null)
            {
                onFinish();
            }
        });
    }

    public void ScrollTo(Vector2 position, System.Action onFinish)
    {
        DoScrollTo(position, SCROLL_TIME, onFinish);
    }

    public void ScrollTo(Vector2 position, bool animated)
    {
        DoScrollTo(position, animated ? SCROLL_TIME : 0, null);
    }

    public void ScrollTo(Vector2 position, float time)
    {
        DoScrollTo(position, time, null);
    }

    public const float SCROLL_TIME = 0.5f;

    /// <summary>
    /// The size of the scene's picture: its widest and tallest direct sprite, at least the screen.
    /// </summary>
    protected Vector2 contentSize
    {
        get
        {
            Vector2 size = new Vector2(App.ScreenWidth, App.ScreenHeight);
            foreach (Transform child in transform)
            {
                Sprite sprite = child.GetComponent<Sprite>();
                if (sprite != null)
                {
                    size.x = Mathf.Max(size.x, sprite.width);
                    size.y = Mathf.Max(size.y, sprite.height);
                }
            }
            return size;
        }
    }

    /// <summary>
    /// The scene position that brings `position` (in scene units) to the screen centre, kept inside
    /// the picture.
    /// </summary>
    protected Vector2 ScrollPosFor(Vector2 position)
    {
        Vector2 size = contentSize;
        float x = Mathf.Clamp(App.ScreenWidth / 2f - position.x, App.ScreenWidth - size.x, 0);
        float y = Mathf.Clamp(App.ScreenHeight / 2f - position.y, App.ScreenHeight - size.y, 0);
        return new Vector2(x, y);
    }

    protected virtual void DoScrollTo(Vector2 position, float time, System.Action onFinish)
    {
        Vector2 target = ScrollPosFor(position);
        if (time <= 0)
        {
            transform.localPosition = new Vector3(target.x, target.y, transform.localPosition.z);
            OnScrolled();
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }

        transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
        RunAction(Actions.Sequence.Create(
            Actions.LocalMoveTo.Create(time, new Vector3(target.x, target.y, transform.localPosition.z)),
            Actions.CallFunc.Create(() =>
            {
                OnScrolled();
                if (onFinish != null)
                {
                    onFinish();
                }
            })));
    }

    protected virtual void OnScrolled()
    {
    }

    /// <summary>
    /// Registers the zone that scrolls the scene in that direction, so the inventory can move it
    /// out of its way.
    /// </summary>
    protected void SetArrowZone(ZoneScrollType type, ActiveZone zone)
    {
        m_arrowZones[type] = zone;
        m_arrowZonesPos[type] = zone.transform.localPosition;
    }

    /// <summary>
    /// Moves the current scene's scroll zone of that type by offset from its own place.
    /// </summary>
    public static void MoveArrowScroll(Scene.ZoneScrollType type, float time, Vector3 offset)
    {
        ActiveZone zone;
        if (s_current == null || !s_current.m_arrowZones.TryGetValue(type, out zone) || zone == null)
        {
            return;
        }

        zone.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
        zone.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(time, s_current.m_arrowZonesPos[type] + offset));
    }

    public enum ZoneScrollType
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
