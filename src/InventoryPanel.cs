/*
 * Runs a scrollable strip of tool slots that slides into view when the mouse enters a band near
 * the top of the screen and slides away when it leaves, unless the strip is locked. Awake collects
 * and wires the slots, Start fills them through Reload (Clear then Load) and applies the saved
 * lock state, and each DoUpdate runs the hover logic and moves a dragged tool icon with the mouse.
 * A press on a slot either highlights its tool in place (single click) or, if the button is still
 * held after 0.2 s, lifts the icon to drag it; DropActiveTool returns whichever tool is held.
 * Scrolling shifts the visible row by one slot and rotates a spare slot in from the edge. Static
 * DoOpen, DoClose and Reload act on the single instance held in s_instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class InventoryPanel : GenericPanel<InventoryPanel> 
{
    /// <summary>
    /// Height of the hover band in pixels. OnUpdate counts the mouse as inside when y &gt;
    /// ScreenHeight - height, e.g. 1080 - 160 = 920 on a non-phone screen.
    /// </summary>
    public const int INV_HEIGHT_PHONE = 175;
    public const int INV_HEIGHT = 160;

    /// <summary>
    /// Local position of the inventory root while closed. DoOpen shifts the scene's top scroll
    /// arrows by the negated offset and DoClose moves them back to zero, so the arrows follow the
    /// strip.
    /// </summary>
    public static Vector3 INV_OFFSET_PHONE = new Vector3(0, 120, 0);
    public static Vector3 INV_OFFSET = new Vector3(0, 94, 0);
    /// <summary>
    /// Spare slot kept off-screen. A scroll slides it into the row and the slot leaving the other
    /// edge takes its place. It is wired to the click handlers in OnAwake because the loop in Awake
    /// only covers m_slots.
    /// </summary>
    public InventorySlot m_extraSlot;
    [SerializeField] private Button m_buttonScrollLeft;
    [SerializeField] private Button m_buttonScrollRight;
    [SerializeField] private Button m_btnInventoryLocked;
    [SerializeField] private Button m_btnInventoryUnlocked;
    [SerializeField] private GameObject m_inventoryBag;
    [SerializeField] private GameObject m_inventoryRoot;
    [SerializeField] private Sprite m_invPanelShadow;

    /// <summary>
    /// While true, leaving the hover band does not close the strip. DoClose resets it to false.
    /// </summary>
    bool m_stayOpened = false;

    public bool stayOpend
    {
        get
        {
            return m_stayOpened;
        }
        set
        {
            m_stayOpened = value;
        }
    }

    /// <summary>
    /// When set, OnUpdate closes the strip on the next left-button release outside the height band
    /// if no tool is held. DoOpen and DoClose both clear it.
    /// </summary>
    bool m_closeOnNextMouseUp = false;
    public bool CloseOnNextMouseUp
    {
        get
        {
            return m_closeOnNextMouseUp;
        }
        set
        {
            m_closeOnNextMouseUp = value;
        }
    }

    /// <summary>
    /// Blocks new animated scrolls until StopScrolling runs 0.5 s later.
    /// </summary>
    bool m_scrollingInProgress = false;
    /// <summary>
    /// Number of tools scrolled past on the left. Visible slot i shows
    /// m_currentTools[m_scrollOffset + i].
    /// </summary>
    int m_scrollOffset = 0;
    /// <summary>
    /// Visible slot count. OnAwake sets it to 9 on wide screens over 1000 px and to 7 otherwise,
    /// matching the number of slots it adds to m_slots. The scroll code relies on this when it
    /// indexes m_slots[c_capacity - 1].
    /// </summary>
    int c_capacity = 9;

    bool m_mouseInsideInventory = false;
    /// <summary>
    /// Last frame's hover result, so OnUpdate can react to the frame in which the mouse leaves.
    /// </summary>
    bool m_mouseWasInsideInventory = false;

    /// <summary>
    /// While true, OnUpdate skips hover handling and DoOpen and DoClose do nothing.
    /// ValidateLockState sets it back to false.
    /// </summary>
    bool m_ignoreMouse = false;

    public bool IgnoreMouse
    {
        get { return m_ignoreMouse; }
        set { m_ignoreMouse = value; }
    }

    /// <summary>
    /// Mirrors the "inventory_locked" flag in GameState. While it is set, DoClose does nothing.
    /// </summary>
    bool m_invLocked = false;

    public Button btnInventoryLocked
    {
        get { return m_btnInventoryLocked; }
    }

    public Button btnInventoryUnlocked
    {
        get { return m_btnInventoryUnlocked; }
    }

    public override void HideThis()
    {
        base.HideThis();

        // Parks the hidden panel at a local y of half of App.ScreenWidth. ShowThis puts it back at
        // the origin.
        gameObject.transform.localPosition = new Vector3(0, App.ScreenWidth / 2, 0);
    }

    public override void ShowThis()
    {
        base.ShowThis();

        gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Called from Awake after m_slots exists. It reparents the panel under the in-game panel,
    /// picks the slot layout and wires the spare slot and the buttons.
    /// </summary>
    void OnAwake()
    {
        transform.parent = IngamePanel.instance.transform;
        transform.localPosition = Vector3.zero;

        // On the wide layout item_slot2 is added before slots 3 to 9 and item_slot10 after them,
        // giving 9 slots. Otherwise only slots 3 to 9 are added, giving 7.
        if (UI.wide && UnityEngine.Screen.width > 1000)
        {
            m_slots.Add(this.GetObject<InventorySlot>("item_slot2"));
            m_buttonScrollLeft.gameObject.transform.parent.transform.localPosition = new Vector3(320, 1020, -100);
            m_buttonScrollRight.gameObject.transform.parent.transform.localPosition = new Vector3(1580, 1020, -100);
        }
        else
        {
            c_capacity = 7;
            m_buttonScrollLeft.gameObject.transform.parent.transform.localPosition = new Vector3(450, 1020, -100);
            m_buttonScrollRight.gameObject.transform.parent.transform.localPosition = new Vector3(1450, 1020, -100);
        }

        // On non-phone devices these positions replace the scroll-button positions set by the
        // width branch above.
        if (!App.isPhone)
        {
            m_buttonScrollLeft.gameObject.transform.parent.transform.localPosition = new Vector3(500, 1032, -100);
            m_buttonScrollRight.gameObject.transform.parent.transform.localPosition = new Vector3(1400, 1032, -100);
        }

        m_slots.Add(this.GetObject<InventorySlot>("item_slot3"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot4"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot5"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot6"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot7"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot8"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot9"));

        if (UI.wide && UnityEngine.Screen.width > 1000)
        {
            m_slots.Add(this.GetObject<InventorySlot>("item_slot10"));
        }

        m_extraSlot = this.GetObject<InventorySlot>("item_slot_ex");
        m_extraSlot.onMouseDown += PrepareSlotClick;
        m_extraSlot.onMouseClick += OnSlotSingleClick;

        // The left-hand button runs ScrollRight, which lowers the offset and shows earlier tools.
        // The right-hand button runs ScrollLeft, which raises it.
        m_buttonScrollLeft.onMouseClick += ScrollRight;
        m_buttonScrollRight.onMouseClick += ScrollLeft;

        // Plain assignment replaces any handler already on these buttons. Clicking the locked icon
        // unlocks, and clicking the unlocked icon locks.
        m_btnInventoryLocked.onMouseClick = UnlockInventory;
        m_btnInventoryUnlocked.onMouseClick = LockInventory;

        // Clicking the shadow toggles the strip through OpenInventoryByClick.
        m_invPanelShadow.onMouseClick += OpenInventoryByClick;
    }

    /// <summary>
    /// Runs from Start after Reload, so the lock state is applied to a strip that is already
    /// filled.
    /// </summary>
    void OnStart()
    {
        ValidateLockState();

        // Places both lock buttons at a fixed distance from the right edge of the UI.
        m_btnInventoryLocked.parentElement.x = (UI.rightSide - 194.5f);
        m_btnInventoryUnlocked.parentElement.x = (UI.rightSide - 188.5f);
    }

    /// <summary>
    /// Applies the saved lock state at once, without animation. The bag and root go straight to the
    /// same targets that DoOpen and DoClose animate toward, and m_open is set directly so those
    /// guards agree with the layout.
    /// </summary>
    public void ValidateLockState()
    {
        m_invLocked = GameState.Has("inventory_locked");
        
        m_btnInventoryLocked.visible = m_invLocked;
        m_btnInventoryLocked.parentElement.visible = m_invLocked;

        m_btnInventoryUnlocked.visible = !m_invLocked;
        m_btnInventoryUnlocked.parentElement.visible = !m_invLocked;

        if (m_invLocked)
        {
            // Bag raised to y 150 (25 + 125) and root at zero: the open layout.
            m_inventoryBag.transform.localPosition = new Vector3(0, 25 + 125, 0);
            m_inventoryRoot.transform.localPosition = Vector3.zero;

            m_open = true;
        }
        else
        {
            m_inventoryBag.transform.localPosition = Vector3.zero;
            m_inventoryRoot.transform.localPosition = App.isPhone ? INV_OFFSET_PHONE : INV_OFFSET;

            m_open = false;
        }

        m_ignoreMouse = false;
    }

    static void GetIconSeek(ref Vector2 iconSeek)
    {
        
    }

    void CreateToolTitleEx()
    {
        m_title.renderer.material.color = new Color(0x97 / 255.0f, 0xD3 / 255.0f, 0xF7 / 255.0f, 1);
    }

    /// <summary>
    /// Total count of loaded tools, including those that do not fit the visible slots. Set in
    /// OnLoad and used to bound scrolling to the right.
    /// </summary>
    int m_toolsCount = 0;

    /// <summary>
    /// Set when the user closes the strip by clicking. While it is set, hovering does not reopen
    /// the strip. OnUpdate clears it once the mouse is outside the band.
    /// </summary>
    bool m_invCloseByClick = false;

    Sprite m_toolBacklight = null;
    /// <summary>
    /// Clears any previous title and highlight, then adds a centred backlight sprite as a child of
    /// the slot. The sprite ignores the mouse so clicks still reach the slot.
    /// </summary>
    void IlluminateToolOn(InventorySlot slot)
    {
        IlluminateToolOff();
        m_toolBacklight = Sprite.Create("backlight", Shader.Find("vexillum/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/common/light"));
        m_toolBacklight.hotSpot = new Vector2(m_toolBacklight.width / 2f, m_toolBacklight.height / 2f);
        m_toolBacklight.Resize();
        m_toolBacklight.transform.parent = slot.transform;
        m_toolBacklight.pos = Vector2.zero;
        m_toolBacklight.z = -10;
        m_toolBacklight.ignoreMouse = true;
    }

    /// <summary>
    /// Removes the current title and backlight. HideInventorySelectionOnClose does the same work
    /// from a static context.
    /// </summary>
    void IlluminateToolOff()
    {
        if (m_title != null)
        {
            DestroyObject(m_title.gameObject);
        }

        if (m_toolBacklight != null)
        {
            m_toolBacklight.Destroy();
        }
    }

    /// <summary>
    /// Runs every update while the panel is visible. It decides whether the strip opens or closes,
    /// then moves any dragged icon to the mouse.
    /// </summary>
    void OnUpdate(float timeDelta)
    {
        if (!GenericPanel<InventoryPanel>.visible)
        {
            return;
        }

        Vector3 mPos = App.mousePosition;

        if (!IgnoreMouse)
        {
            float x = App.ScreenWidth / 2.0f;

            // The mouse must be within 775 px of the screen centre, e.g. x between 185 and 1735 on
            // a 1920-wide screen.
            bool horLimits = (mPos.x > x - 775) && (mPos.x < (x + 775));
            // The thin top strip counts as inside even while closed, so hovering there opens the
            // strip. The taller band only counts while the strip is already open, which keeps it
            // open over its full height.
            bool squeezedHeight = mPos.y > App.ScreenHeight - 45;  // for inv locking/unlocking
            int invHeight = App.isPhone ? INV_HEIGHT_PHONE : INV_HEIGHT;
            // мышка в зоне инвентаря по высоте
            bool mouseInHeightZone = mPos.y > (App.ScreenHeight - invHeight);

            // A release outside the band with nothing held closes the strip, but only after
            // CloseOnNextMouseUp was requested.
            if (Input.GetMouseButtonUp(0) && (activeTool == null) && !mouseInHeightZone && CloseOnNextMouseUp)
            {
                DoClose();
                CloseOnNextMouseUp = false;
            }

            m_mouseInsideInventory = horLimits && (squeezedHeight || (mouseInHeightZone && m_open));


            // DoOpen returns early when the strip is already open, so calling it every frame while
            // hovering opens the strip only once.
            if (m_mouseInsideInventory && !m_invCloseByClick)
            {
                DoOpen();
            }
            else if ((!m_invCloseByClick && m_mouseWasInsideInventory) || (m_invCloseByClick && !m_mouseInsideInventory))
            {
                if (!toolTakedByClick && !stayOpend)
                {
                    m_invCloseByClick = false;
                    DoClose();
                }
            }

            m_mouseWasInsideInventory = m_mouseInsideInventory;
        }

        if (m_activeToolIconContainer != null)
        {
            // Keeps the dragged icon's container under the cursor at z -9990, far in front of the
            // scene.
            m_activeToolIconContainer.transform.position = new Vector3(mPos.x, mPos.y, -9990);
        }
    }

    bool m_open = false;

    public bool opened
    {
        get
        {
            return m_open;
        }
    }

    /// <summary>
    /// Opens the strip, unless it is already open or mouse input is ignored.
    /// </summary>
    public static void DoOpen()
    {
        if (s_instance != null && !s_instance.m_open && !s_instance.m_ignoreMouse)
        {
            s_instance.m_open = true;
            
            // Any running move is cancelled first, so reversing direction mid-animation does not
            // leave two moves fighting.
            s_instance.m_inventoryBag.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
            s_instance.m_inventoryRoot.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();

            s_instance.m_inventoryBag.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, new Vector3(0, 25 + 125, 0)));
            s_instance.m_inventoryRoot.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, Vector3.zero));

            Vector3 offset = App.isPhone? -INV_OFFSET_PHONE : -INV_OFFSET;
            Scene.MoveArrowScroll(Scene.ZoneScrollType.Top, 0.25f, offset);
            AudioSystem.PlaySound("common/inventory_move_up");

            s_instance.CloseOnNextMouseUp = false;
        }
    }

    /// <summary>
    /// Besides the guards in DoOpen, it also refuses while the strip is locked. Once the 0.25 s
    /// slide ends, a timer removes the tool title and highlight.
    /// </summary>
    public static void DoClose()
    {
        if (s_instance != null && s_instance.m_open && !s_instance.m_invLocked && !s_instance.m_ignoreMouse)
        {
			s_instance.m_open = false;

            s_instance.m_inventoryBag.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();
            s_instance.m_inventoryRoot.transform.GetActionManager().RemoveAllActionByType<Actions.LocalMoveTo>();

            s_instance.m_inventoryBag.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, Vector3.zero));
            s_instance.m_inventoryRoot.transform.GetActionManager().RunAction(Actions.LocalMoveTo.Create(0.25f, App.isPhone ? INV_OFFSET_PHONE : INV_OFFSET));

            Scene.MoveArrowScroll(Scene.ZoneScrollType.Top, 0.25f, Vector3.zero);
            AudioSystem.PlaySound("common/inventory_move_down");

            s_instance.CloseOnNextMouseUp = false;
            s_instance.stayOpend = false;

            s_instance.AddTimer(0.25f, t =>
            {
                HideInventorySelectionOnClose();
            });
        }
    }

    /// <summary>
    /// Static form of IlluminateToolOff, called from the timer that DoClose sets.
    /// </summary>
    public static void HideInventorySelectionOnClose()
    {
        if (s_instance.m_title != null)
        {
            DestroyObject(s_instance.m_title.gameObject);
        }

        if (s_instance.m_toolBacklight != null)
        {
            s_instance.m_toolBacklight.Destroy();
        }
    }

    public static void SafeOpen()
    {
    }

    public static void SafeClose()
    {
    }
    
    /// <summary>
    /// Бросить активный инструмент
    /// </summary>
    /// <returns>true - если был активный инструмент</returns>
    public static bool ReturnOnActiveTool()
    {
        // True only when an instance exists and a held tool was actually dropped.
        return (instance != null) && instance.DropActiveTool();
    }

    /// <summary>
    /// Запереть инвентарь
    /// </summary>
    public void LockInventory(MouseResponder responder = null)
    {
        // When called from the button (responder set), a click while a tool is held only drops the
        // tool. A call from code (null responder) always locks. The strip opens as part of
        // locking, but DoOpen does nothing while mouse input is ignored.
        if (responder == null || !ReturnOnActiveTool())
        {
            GameState.Set("inventory_locked", true);
            AudioSystem.PlaySound("common/inventory_lock");
            DoOpen();

            m_invLocked = true;
            m_btnInventoryUnlocked.Hide();
            m_btnInventoryUnlocked.parentElement.Hide();

            m_btnInventoryLocked.Show();
            m_btnInventoryLocked.parentElement.Show();
        }       
    }

    /// <summary>
    /// Отпереть инвентарь
    /// </summary>
    public void UnlockInventory(MouseResponder responder = null)
    {
        // Unlocking does not close the strip. The hover logic in OnUpdate closes it once the mouse
        // leaves.
        if (responder == null || !ReturnOnActiveTool())
        {
            GameState.Remove("inventory_locked");
            AudioSystem.PlaySound("common/inventory_unlock");

            m_invLocked = false;
            m_btnInventoryUnlocked.Show();
            m_btnInventoryUnlocked.parentElement.Show();

            m_btnInventoryLocked.Hide();
            m_btnInventoryLocked.parentElement.Hide();
        }
    }

    /// <summary>
    /// The click-close flag is set before DoClose, so OnUpdate does not reopen the strip while the
    /// mouse is still in the band.
    /// </summary>
    private void OpenInventoryByClick(MouseResponder sender)
    {
        if (m_open)
        {
            m_invCloseByClick = true;
            DoClose();
        }
        else
        {
            DoOpen();

        }
    }

    // left button - правая сторона
    void ScrollLeft(MouseResponder button = null)
    {
        // Runs only when more tools lie to the right of the window, e.g. 12 tools with capacity 7:
        // at offset 4, 12 - 4 = 8 > 7 and it scrolls; at offset 5, 7 <= 7 and it returns.
        if (m_scrollingInProgress || (m_toolsCount - m_scrollOffset) <= c_capacity)
        {
            return;
        }

        // Both buttons stay disabled during the animation. StopScrolling enables them again
        // through ValidateScrollButtons.
        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollingInProgress = true;
        m_scrollOffset++;

        List<Vector2> poses = new List<Vector2>();

        // Records where each visible slot stands before anything moves, so each slot can take over
        // its left neighbour's spot.
        for(int i = 1; i < c_capacity + 1; ++i)
        {
            poses.Add(m_slots[i - 1].pos);
        }

        for(int i = 1; i < c_capacity; ++i)
        {
            InventorySlot slot = m_slots[i];
            Vector3 dest = poses[i - 1];

            slot.MoveTo(dest, -50, 0.5f);
        }

        // The first slot slides out past the left edge, and the spare slot starts just past the
        // right edge and slides into the last spot.
        InventorySlot first = m_slots[0];
        first.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(294 + App.ScreenOffset.x, 1136, first.z)));

        m_extraSlot.pos = new Vector2(1626 - App.ScreenOffset.x, 1136);
        m_extraSlot.MoveTo(poses[c_capacity - 1], -50, 0.5f);

        // After the increment the new last slot shows tool index c_capacity + m_scrollOffset - 1,
        // e.g. 7 + 1 - 1 = 7, the eighth tool.
        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];
        
        // Rotates the list so m_slots stays in screen order and the slot that left becomes the
        // spare.
        ReenumerateSlotsLeft();
        
        // StopScrolling is called by name after 0.5 s, the same length as the slide.
        Invoke("StopScrolling", 0.5f);
        
    }

    /// <summary>
    /// The same shift as ScrollLeft, but positions are set instantly and the buttons are checked at
    /// once. It returns false when no further scroll is possible, so a caller can repeat it until
    /// it returns false.
    /// </summary>
    public bool FastScrollLeft()
    {
        if (m_scrollingInProgress || (m_toolsCount - m_scrollOffset) <= c_capacity)
        {
            return false;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollOffset++;

        List<Vector2> poses = new List<Vector2>();

        for (int i = 1; i < c_capacity + 1; ++i)
        {
            poses.Add(m_slots[i - 1].pos);
        }

        for (int i = 1; i < c_capacity; ++i)
        {
            InventorySlot slot = m_slots[i];

            Vector3 dest = poses[i - 1];
            slot.transform.localPosition = new Vector3(dest.x, dest.y, -50);
        }

        InventorySlot first = m_slots[0];
        first.transform.localPosition = new Vector3(294 + App.ScreenOffset.x, 1136, first.z);

        m_extraSlot.pos = new Vector2(1626 - App.ScreenOffset.x, 1136);
        m_extraSlot.transform.localPosition = new Vector3(poses[c_capacity - 1].x, poses[c_capacity - 1].y, -50);

        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];

        ReenumerateSlotsLeft();
        ValidateScrollButtons();

        return true;
    }

    void ScrollRight(MouseResponder button = null)
    {
        // Runs only when tools are hidden on the left.
        if (m_scrollingInProgress || m_scrollOffset < 1)
        {
            return;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollingInProgress = true;
        m_scrollOffset--;

        List<Vector2> poses = new List<Vector2>();

        for (int i = 0; i < c_capacity; ++i)
        {
            poses.Add(m_slots[i].pos);
        }

        m_extraSlot.pos = new Vector2(294 + App.ScreenOffset.x, 1136);
        m_extraSlot.MoveTo(poses[0], -50, 0.5f);

        // After the decrement the spare slot entering at the left shows
        // m_currentTools[m_scrollOffset], e.g. offset 1 becomes 0 and it shows the first tool.
        m_extraSlot.tool = m_currentTools[m_scrollOffset];

        // Every slot except the last moves one spot right, and the last slides out past the right
        // edge.
        for (int i = 0; i < c_capacity - 1; ++i)
        {
            InventorySlot slot = m_slots[i];

            Vector3 dest = poses[i + 1];
            slot.MoveTo(dest, -50, 0.5f);
        }

        InventorySlot last = m_slots[c_capacity - 1];
        last.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(1626 - App.ScreenOffset.x, 1136, last.z)));

        ReenumerateSlotsRight();

        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// Instant version of ScrollRight. It returns false when the offset is already zero.
    /// </summary>
    public bool FastScrollRight()
    {
        if (m_scrollingInProgress || m_scrollOffset < 1)
        {
            return false;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();

        m_scrollOffset--;

        List<Vector2> poses = new List<Vector2>();

        for (int i = 0; i < c_capacity; ++i)
        {
            poses.Add(m_slots[i].pos);
        }

        m_extraSlot.pos = new Vector2(294 + App.ScreenOffset.x, 1136);
        m_extraSlot.transform.localPosition = new Vector3(poses[0].x, poses[0].y, -50);

        m_extraSlot.tool = m_currentTools[m_scrollOffset];

        for (int i = 0; i < c_capacity - 1; ++i)
        {
            InventorySlot slot = m_slots[i];

            Vector3 dest = poses[i + 1];
            slot.transform.localPosition = new Vector3(dest.x, dest.y, -50);
        }

        InventorySlot last = m_slots[c_capacity - 1];
        last.transform.localPosition = new Vector3(1626 - App.ScreenOffset.x, 1136, last.z);

        ReenumerateSlotsRight();

        ValidateScrollButtons();

        return true;
    }

    /// <summary>
    /// Example: slots [A, B, C] with spare E become [B, C, E] with spare A.
    /// </summary>
    void ReenumerateSlotsLeft()
    {
        InventorySlot first = m_slots[0];
        m_slots = new List<InventorySlot>(m_slots.GetRange(1, c_capacity - 1));
        m_slots.Add(m_extraSlot);
        m_extraSlot = first;
    }

    /// <summary>
    /// Example: slots [A, B, C] with spare E become [E, A, B] with spare C.
    /// </summary>
    void ReenumerateSlotsRight()
    {
        InventorySlot last = m_slots[c_capacity - 1];
        m_slots = new List<InventorySlot>(m_slots.GetRange(0, c_capacity - 1));
        m_slots.Insert(0, m_extraSlot);
        m_extraSlot = last;
    }

    /// <summary>
    /// Shifts the row one spot right, with an empty spare entering from the left. It changes
    /// neither m_scrollOffset nor any visible slot's tool.
    /// </summary>
    public void PlayScrollingAnimation()
    {
        m_scrollingInProgress = true;

        List<Vector2> poses = new List<Vector2>();

        for (int i = 0; i < c_capacity; ++i)
        {
            InventorySlot slot = m_slots[i];
            // A slot still moving aims for its pending destination rather than its current
            // position, so calls that overlap line up on the final spots.
            poses.Add(slot.destination.HasValue ? slot.destination.Value : slot.pos);
        }

        m_extraSlot.pos = new Vector2(244 + App.ScreenOffset.x, 1136);
        m_extraSlot.MoveTo(poses[0], -50, 0.5f);

        m_extraSlot.tool = null;

        for (int i = 0; i < c_capacity - 1; ++i)
        {
            InventorySlot slot = m_slots[i];

            Vector3 dest = poses[i + 1];
            slot.MoveTo(dest, -50, 0.5f);
        }

        InventorySlot last = m_slots[c_capacity - 1];
        last.MoveTo(new Vector2(1676 - App.ScreenOffset.x, 1136), 0.5f);

        ReenumerateSlotsRight();

        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// The left button shows only when the offset is above zero, and the right button only while
    /// tools remain beyond the window. Each button's parent follows its visibility.
    /// </summary>
    void ValidateScrollButtons()
    {
        m_buttonScrollLeft.enabled = m_scrollOffset > 0;
        m_buttonScrollRight.enabled = (m_toolsCount - m_scrollOffset) > c_capacity;

        m_buttonScrollLeft.visible = m_scrollOffset > 0;
        m_buttonScrollRight.visible = (m_toolsCount - m_scrollOffset) > c_capacity;

        m_buttonScrollLeft.parentElement.visible = m_buttonScrollLeft.visible;
        m_buttonScrollRight.parentElement.visible = m_buttonScrollRight.visible;
    }

    void StopScrolling()
    {
        ValidateScrollButtons();
        m_scrollingInProgress = false;
    }

    /// <summary>
    /// Runs from Clear after the visible slots are emptied. Resetting the offset matches Load,
    /// which fills the row from tool 0.
    /// </summary>
    void OnClear()
    {
        m_scrollOffset = 0;
        m_extraSlot.tool = null;
    }

    void OnLoad()
    {
        // Counts every loaded tool, not only those placed in slots.
        m_toolsCount = m_currentTools.Count;

        ValidateScrollButtons();
    }

    void OnActiveToolClick()
    {
        AudioSystem.PlaySound("common/take_item_from_inv");
    }

    void OnIncompleteToolClick()
    {
        IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));//"There is not enough parts to build this tool, check Journal."
    }

    public InventorySlot activeToolSlot
    {
        get
        {
            return m_activeToolSlot;
        }
    }

    public static Vector2 iconSeek
    {
        get
        {
            Vector2 seek = Vector2.zero;
            GetIconSeek(ref seek);
            return seek;
        }
    }

    public static Vector3 titleSeek
    {
        get
        {
            Vector3 seek = Vector3.zero;
            GetTitleSeek(ref seek);
            return seek;
        }
    }

    Tool m_activeTool = null;
    public Tool activeTool
    {
        get
        {
            return m_activeTool;
        }
    }

    /// <summary>
    /// Every pick and every drop in this class resets it to false.
    /// </summary>
    public bool tool_moved_out_from_inv = false;

    Sprite m_activeToolIcon = null;
    public Sprite activeToolIcon
    {
        get
        {
            return m_activeToolIcon;
        }
    }

    /// <summary>
    /// Temporary parent for the dragged icon, moved to the mouse in OnUpdate. DoUpdate or
    /// DropActiveTool destroys it once the icon reference is cleared.
    /// </summary>
    GameObject m_activeToolIconContainer = null;

    InventorySlot m_activeToolSlot = null;

    /// <summary>
    /// Visible slots in screen order. Their count equals c_capacity.
    /// </summary>
    List<InventorySlot> m_slots;
    public List<InventorySlot> slots
    {
        get
        {
            return m_slots;
        }
    }

    /// <summary>
    /// Tools in display order: Load takes them from Tools.GetAllAlive and reverses them.
    /// </summary>
    List<Tool> m_currentTools;
    void Awake()
    {
        // s_instance is set before anything else, so the static helpers can reach this panel
        // during setup.
        s_instance = this;

        m_slots = new List<InventorySlot>();

        OnAwake();

        // Wires every slot that OnAwake added. The spare slot was wired inside OnAwake.
        foreach (InventorySlot slot in m_slots)
        {
            slot.onMouseDown += PrepareSlotClick;
            slot.onMouseClick += OnSlotSingleClick;
        }
    }

    void Start()
    {
        Reload();

        OnStart();
    }

    public bool open
    {
        get
        {
            return m_open;
        }
    }
    
    public override void DoUpdate(float timeDelta)
    {

        // Once DropActiveTool clears the icon reference, this removes the drag container left
        // behind.
        if (m_activeToolIconContainer != null && m_activeToolIcon == null)
        {
            DestroyObject(m_activeToolIconContainer);
            m_activeToolIconContainer = null;
        }

        OnUpdate(timeDelta);
    }

    TextMesh m_title;
    Sprite m_title_bg = null;

    /// <summary>
    /// Builds one floating title for a slot's tool. Any existing object named "toolTitle" is
    /// destroyed first, so only one title exists. The slot's TextMesh is copied, then placed at the
    /// icon position plus the label's offset from the slot plus titleSeek.
    /// </summary>
    void CreateToolTitle(InventorySlot slot, Transform parent, Vector3 titleSeek)
    {
        TextMesh textMesh = slot.title;
        GameObject tObj = GameObject.Find("toolTitle");

        if (tObj != null)
        {
            GameObject.Destroy(tObj);
        }

        m_title = new GameObject("toolTitle").AddComponent<TextMesh>();
        // MonoBehaviourEx lets OnSlotClick run the same move action on the title as on the icon.
        m_title.gameObject.AddComponent<MonoBehaviourEx>();
        m_title.transform.parent = parent;

        Vector2 offset = textMesh.transform.position - slot.transform.position;
        m_title.transform.position = slot.toolIcon.transform.position + new Vector3(offset.x + titleSeek.x, offset.y + titleSeek.y, titleSeek.z);

        m_title.text = textMesh.text;

        m_title.font = textMesh.font;
        m_title.anchor = textMesh.anchor;
        m_title.characterSize = textMesh.characterSize;
        m_title.transform.localScale = textMesh.transform.localScale;

        MeshRenderer renderer = m_title.gameObject.GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            renderer = m_title.gameObject.AddComponent<MeshRenderer>();
        }

        renderer.castShadows = false;
        renderer.receiveShadows = false;

        renderer.material = m_title.font.material;
        renderer.material.mainTexture = textMesh.renderer.material.mainTexture;
        renderer.material.shader = textMesh.renderer.material.shader;
        
        CreateToolTitleEx();


        m_title_bg = Sprite.Create("toolTitle_bg", Shader.Find("vexillum/Sprites/Normal"), 
                                        WebPTexturesCache.GetTextureEx("gui/tip_panel/text_bg"), new Vector2(254, 80));
        m_title_bg.renderer.material.color = new Color(0x47 / 255.0f, 0x47 / 255.0f, 0x47 / 255.0f, 1);
        m_title_bg.ignoreMouse = true;
        m_title_bg.transform.parent = m_title.transform;
        m_title_bg.transform.localPosition = new Vector3(0, 7, 2);
        m_title_bg.HotSpotToCenter();
        // Stretches the background to the text width plus padding, e.g. text 117 wide on a
        // 254-wide background gives (117 + 10) * 2 / 254 = 1.0.
        float scale = (m_title.renderer.bounds.size.x + 10) * 2 / m_title_bg.width;
        m_title_bg.transform.localScale = new Vector3(scale, 0.8f, 1);
    }

    void CreateToolTitle(InventorySlot slot, Transform parent)
    {
        CreateToolTitle(slot, parent, Vector3.zero);
    }

    void OnSlotRightDown(MouseResponder slot)
    {
        DropActiveTool();
    }

    bool m_toolTakedByClick = false;
    public bool toolTakedByClick
    {
        get
        {
            return m_toolTakedByClick;
        }
    }

    static Timer s_prepareDragTimer;
    static MouseResponder s_prepareDragSlot;

    public bool tool_picked = false;

    /// <summary>
    /// Handles a completed click. Any held tool is dropped first, then the clicked tool is
    /// highlighted in place with a backlight and title. m_toolTakedByClick is set, which stops
    /// hover-leave from closing the strip. An empty slot clears the highlight.
    /// </summary>
    public void OnSlotSingleClick(MouseResponder slotObject)
    {
        DropActiveTool();
        if ((m_activeTool == null) || (m_activeTool != ((InventorySlot)slotObject).tool))
        {
            InventorySlot slot = (InventorySlot)slotObject;
            m_activeTool = slot.tool;
            tool_moved_out_from_inv = false;

            if (m_activeTool != null)
            {
                // A tool made of several pieces is usable only when every piece is found, e.g. 2
                // of 3 shows a tip and selects nothing. Single-piece tools always pass.
                if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces)
                {
                    OnIncompleteToolClick();

                    m_activeTool = null;
                    tool_moved_out_from_inv = false;
                }
                else
                {
                    IlluminateToolOn(slot);
                    OnActiveToolClick();

                    m_toolTakedByClick = true;
                    m_activeToolSlot = slot;
                    m_activeToolIcon = slot.toolIcon;

                    Scene.m_dontDropTool = true;
                    CreateToolTitle(slot, slot.transform.parent, titleSeek);
                }

                
            }
            else
            {
                IlluminateToolOff();
                m_toolTakedByClick = false;
            }
        }
    }

    /// <summary>
    /// A press starts a 0.2 s timer. A new press restarts the shared timer instead of adding a
    /// second one, and the timer then takes the slot of the last press.
    /// </summary>
    private void PrepareSlotClick(MouseResponder slotObject)
    {
        tool_picked = true;
        s_prepareDragSlot = slotObject;
        
        if (s_prepareDragTimer != null)
        {
            s_prepareDragTimer.timeToFire = 0.2f;
        }
        else
        {
            // If the left button is still down when the timer fires, the press becomes a drag: a
            // click-highlighted tool is dropped and OnSlotClick lifts the new one. An earlier
            // release leaves the press to OnSlotSingleClick.
            s_prepareDragTimer = AddTimer(0.2f, t =>
            {
                s_prepareDragTimer = null;
                if (s_prepareDragSlot != null && Input.GetMouseButton(0))
                {
                    if (toolTakedByClick)
                    {
                        DropActiveTool();
                    }

                    OnSlotClick(s_prepareDragSlot);
                }
            });  
        }
    }

    /// <summary>
    /// Starts dragging a slot's tool. If a tool was already held, this press only drops it.
    /// </summary>
    void OnSlotClick(MouseResponder slotObject)
    {
        if (!DropActiveTool())
        {
            InventorySlot slot = (InventorySlot)slotObject;
            m_activeTool = slot.tool;
            tool_moved_out_from_inv = false;

            if (m_activeTool != null)
            {
                if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces)
                {
                    OnIncompleteToolClick();

                    m_activeTool = null;
                    tool_moved_out_from_inv = false;
                }
                else
                {
                    OnActiveToolClick();

                    m_activeToolSlot = slot;
                    m_activeToolIcon = slot.toolIcon;
                    // The icon is moved under a new container that follows the mouse, and its
                    // running actions are stopped so they do not pull it back.
                    m_activeToolIconContainer = new GameObject("activeToolIconContainer");

                    m_activeToolIconContainer.transform.position = m_activeToolIcon.transform.position;
                    m_activeToolIcon.actionManager.RemoveAllActions();
                    m_activeToolIcon.transform.parent = m_activeToolIconContainer.transform;
                    m_activeToolIcon.transform.localPosition = Vector3.zero;
                    CreateToolTitle(slot, m_activeToolIconContainer.transform, new Vector3(0, titleSeek.y, 0));

                    App.OverrideCursor(Cursor.Type.Hand);

                    Scene.m_dontDropTool = true;
                    
                }

                if (m_activeToolIcon != null && m_title != null)
                {
                    m_activeToolIcon.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
                    // Nudges the icon and title by iconSeek over 0.2 s with ease-in. The title
                    // gets a clone, so each object runs its own action instance.
                    Actions.SingleAction move = Actions.EaseIn.Create(Actions.MoveBy.Create(0.2f, iconSeek), 2f);

                    m_activeToolIcon.RunAction(move);

                    m_title.gameObject.GetComponent<MonoBehaviourEx>().RunAction(move.Clone()); 
                }
            }
        }
    }

    float m_dropToolFlyTime = 0.4f;

    /// <summary>
    /// Returns the held tool and reports whether there was one. With goBack and an icon, the icon
    /// is reparented to its slot and flies back to (0, 0, -25) in m_dropToolFlyTime, or snaps there
    /// when not dynamic. Otherwise a complete tool triggers a full Reload.
    /// </summary>
    public bool DropActiveTool(bool goBack = true, bool dynamically = true)
    {
        if (m_activeTool != null)
        {
            if (goBack && m_activeToolIcon != null)
            {
                m_activeToolIcon.transform.parent = m_activeToolSlot.transform;
                m_activeToolIcon.transform.localRotation = Quaternion.identity;

                Actions.ActionManager actions = m_activeToolIcon.GetComponent<Actions.ActionManager>();
                if(actions != null)
                {
                    
                    actions.RemoveAllActions();
                }

                if (dynamically)
                {

                    // The tool is captured locally because m_activeTool is cleared before the
                    // fly-back finishes. While the flag is set, Load(false) leaves the tool out
                    // unless it has more than one piece found.
                    Tool tool = m_activeTool;
                    tool.flying = true;
                    m_activeToolIcon.RunAction(Actions.Sequence.Create(Actions.LocalMoveTo.Create(m_dropToolFlyTime, new Vector3(0, 0, -25)), Actions.CallFunc.Create(() =>
                    {
                        tool.flying = false;
                    })));
                }
                else
                {
                    m_activeToolIcon.transform.localPosition = new Vector3(0, 0, -25);
                }
            }
            else if (m_activeTool.pieces <= 1 || m_activeTool.piecesFound >= m_activeTool.pieces)
            {
                Reload();
            }

            // When the icon is still set at this point, the container stays until DoUpdate removes
            // it after the reference is cleared below.
            if (m_activeToolIconContainer != null && m_activeToolIcon == null)
            {
                DestroyObject(m_activeToolIconContainer);
                m_activeToolIconContainer = null;
            }

            m_activeTool = null;
            tool_moved_out_from_inv = false;
            m_activeToolIcon = null;
            m_activeToolSlot = null;
            m_toolTakedByClick = false;

            IlluminateToolOff();
            App.OverrideCursor(null);

            return true;
        }

        // A press that drops nothing also clears the pick flag set by PrepareSlotClick.
        tool_picked = false;

        return false;
    }

    public void Clear()
    {
        // Drops the held tool without animation, so it is back in its slot before the slots are
        // emptied.
        DropActiveTool(true, false);

        foreach (InventorySlot slot in m_slots)
        {
            slot.tool = null;
        }

        OnClear();
    }

    public void Load(bool withFlyingTools = true)
    {
        // Returns early when Awake has not yet collected the slots.
        if (m_slots.Count == 0)
        {
            Debug.Log("slots not ready");
            return; //если инвентарь был создан при помощи Instantiate, старты всех компонентов будут вызващы одной строкой
        }

        if (withFlyingTools)
        {
            m_currentTools = Tools.GetAllAlive();
        }
        else
        {
            m_currentTools.Clear();
            foreach (Tool t in Tools.GetAllAlive())
            {
                // Keeps tools that are not flying back to a slot, plus multi-piece tools with more
                // than one piece found.
                if (!t.flying || (t.pieces>1 && t.piecesFound>1))
                {
                    m_currentTools.Add(t);
                }
            }
        }

        m_currentTools.Reverse();

        // Fills visible slots from index 0 until either runs out. Further tools are reached by
        // scrolling.
        int i = 0;
        foreach (Tool tool in m_currentTools)
        {
            if (i == m_slots.Count) { break; }

            m_slots[i].tool = tool;
            i++;
        }

        OnLoad();
    }

    public void ResetToolsFlyingState()
    {
        foreach (Tool t in Tools.GetAllAlive())
        {
            t.flying = false;
        }
    }

    /// <summary>
    /// Refills the strip from the current tool list. Nothing happens before an instance exists.
    /// </summary>
    public static void Reload(bool withFlyingTools = true)
    {
        if (s_instance != null)
        {
            s_instance.Clear();
            s_instance.Load(withFlyingTools);
        }
    }
    
    public Vector3 getFirstSlot()
    {
        return getPosForSlot(m_slots[0]);
    }

    /// <summary>
    /// World position of the first empty visible slot. When all slots are full it returns a fixed
    /// fallback point.
    /// </summary>
    public Vector3 getFreeSlot()
    {
        foreach (InventorySlot slot in m_slots)
        {
            if (slot.tool == null)
            {
                return getPosForSlot(slot);
            }
        }
        return new Vector3(512, 25, -5750);
    }

    /// <summary>
    /// Searches only the visible slots, so a tool scrolled out of view is not found. pos stays zero
    /// when it returns false.
    /// </summary>
    public bool getSlotForTool(string toolName, out Vector3 pos)
    {
        pos = Vector3.zero;
        foreach (InventorySlot slot in m_slots)
        {
            if (slot.tool != null && slot.tool.name == toolName)
            {
                pos = getPosForSlot(slot);
                
                return true;
            }
            
        }

        return false;
    }

    Vector3 getPosForSlot(InventorySlot slot)
    {
        Vector3 pos = slot.transform.position;
        // Shifted 25 toward the camera, the same depth at which dropped icons rest.
        pos.z -= 25;
        return pos;
    }

    /// <summary>
    /// In the editor, outlines the screen rectangle from (0, 0) to (ScreenWidth, ScreenHeight).
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }
}
