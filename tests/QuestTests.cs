// Quest jobs played as a player would: the rooms, zooms and panels are built as their levels
// would be, and clicks reach them through App's own mouse code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Holds the panels built for the current game, so that helpers such as Use, Drag and Tip can reach
/// them after StartGame has run.
/// </summary>
public class QuestTests : GameTest
{
    /// <summary>
    /// Set by the ingame_panel level callback in StartGame, so it stays null until the game has
    /// asked for that level; Tip and the hint and return button checks read it.
    /// </summary>
    private IngamePanel m_ingame;
    /// <summary>
    /// Set by whichever inventory level the game asks for, the full or the small one; if both are
    /// asked for, the later one wins.
    /// </summary>
    private InventoryPanel m_inventory;

    /// <summary>
    /// A new game in the room: the panels and the room are built when the game asks for their
    /// levels; the tutorial question is answered.
    /// </summary>
    private void StartGame(string level, bool tutorial)
    {
        // The callbacks are registered before StartApp so that each panel is built the moment the
        // game first requests its level, and each callback stores its panel in the matching field.
        OnLevel("ingame_panel", () => m_ingame = Build<IngamePanel>("ingame_panel", BuildIngame));
        OnLevel("inventory_panel", () => m_inventory = Build<InventoryPanel>("inventory_panel", BuildInventory));
        // Both inventory sizes share BuildInventory and the same field, so the helpers below work
        // whichever size the game chooses.
        OnLevel("inventory_panel_small", () => m_inventory = Build<InventoryPanel>("inventory_panel_small", BuildInventory));
        OnLevel("symbol_ho_panel", () => Build<SymbolHOPanel>("symbol_ho_panel"));
        OnLevel("tutorial_dialog", () => Build<RequestDialog<bool>>("tutorial_dialog", BuildDialog));
        // The found-tool screen and every room and zoom used below are registered here too, since
        // StartPlaying asks for the room's level; none is built until its level is requested.
        ToolFoundLevel();
        Rooms();

        StartApp();
        Profiles.AddProfile("player", true);
        App.StartPlaying(level);
        // Two frames pass before the lookup so that a tutorial dialog, if the game asks for one,
        // has been built.
        Frames(2);
        // The dialog is answered only when it is present, so the same helper serves levels where
        // the game asks no question, such as the skeleton room.
        if (GameObject.Find("tutorial_dialog") != null)
        {
            // Passing true answers yes, which the tests that follow tutorial steps rely on; false
            // answers no.
            Click(FindButton("tutorial_dialog", tutorial ? "yes" : "no"));
            Frames(2);
        }
    }

    /// <summary>
    /// Gives every room and zoom a grid of colliders so that Click can hit a zone by its position.
    /// </summary>
    private void Rooms()
    {
        OnLevel("01_prison_wh", () => Build<Scene_01_prison_wh>("01_prison_wh", LayOut));
        OnLevel("01_zoom_dog", () => Build<Scene_01_zoom_dog>("01_zoom_dog", LayOut));
        OnLevel("01_zoom_floor", () => Build<Scene_01_zoom_floor>("01_zoom_floor", floor =>
        {
            LayOut(floor);
            // The big paper layer gets a 400 collider at the screen centre, because the floor test
            // clicks it after the paper is taken.
            Place(Field<Component>(floor, "m_layerPaperBig"), new Vector2(960, 540), 400);
        }));
        OnLevel("01_zoom_handbrake", () => Build<Scene_01_zoom_handbrake>("01_zoom_handbrake", LayOut));
        OnLevel("02_skeleton_wh", () => Build<Scene_02_skeleton_wh>("02_skeleton_wh", skeleton =>
        {
            // The skeleton room's grid starts at x 600 with five columns; for example, zone i 7
            // lands in column 2 and row 1, at (600+340, 150+170) = (940, 320).
            LayOut(skeleton, 600, 5);
            // The close reticule is widened to 2400 before the room runs; the skeleton test then
            // expects the room's x at -240, and at -480 after the right scroll zone is clicked.
            Get<Sprite>(skeleton, "m_layerReticuleClose").width = 2400;
        }));
    }

    /// <summary>
    /// Puts the panel at z -8000, in front of the dialog at -6000, and lines its buttons up along y
    /// 60.
    /// </summary>
    private static void BuildIngame(IngamePanel panel)
    {
        panel.transform.localPosition = new Vector3(0, 0, -8000);
        int i = 0;
        foreach (Transform child in panel.transform)
        {
            if (child.GetComponent<Button>() != null)
            {
                // Only children with a Button are counted, so the buttons sit 150 apart from x 100
                // with no gaps: the first at 100, the third at 400, each with an 80 collider.
                Place(child, new Vector2(100 + 150 * i++, 60), 80);
            }
        }
    }

    /// <summary>
    /// Seven slots and the spare along the top; the scroll and lock buttons sit in their own
    /// containers, as in the panel's level.
    /// </summary>
    internal static void BuildInventory(InventoryPanel panel)
    {
        // Each scroll and lock button is moved into its own GameContainer at the top band (y 1050,
        // z -100), where the button's position comes from its container.
        foreach (string field in new[] { "m_buttonScrollLeft", "m_buttonScrollRight", "m_btnInventoryLocked", "m_btnInventoryUnlocked" })
        {
            Button button = Field<Button>(panel, field);
            GameObject container = new GameObject(field + "_container");
            container.AddComponent<GameContainer>();
            container.transform.parent = panel.transform;
            container.transform.localPosition = new Vector3(0, 1050, -100);
            button.transform.parent = container.transform;
            button.transform.localPosition = Vector3.zero;
            // The button sits at its container's origin and gets a 40 collider there.
            Place(button, Vector2.zero, 40);
        }

        // i runs from 3 to 10, making eight slots: item_slot3 to item_slot9, then item_slot_ex
        // when i is 10.
        for (int i = 3; i <= 10; i++)
        {
            string name = i < 10 ? "item_slot" + i : "item_slot_ex";
            GameObject slotObject = new GameObject(name);
            slotObject.transform.parent = panel.transform;
            InventorySlot slot = slotObject.AddComponent<InventorySlot>();
            // FillFields runs first, because the next lines read slot.title.
            FillFields(slot, slotObject.transform);
            // The title gets its own font, and its renderer gets that font's material.
            slot.title.font = new Font("title");
            slot.title.renderer.material = slot.title.font.material;
            // Slots sit 180 apart from x 420 at y 1000, with 120 colliders: item_slot3 is at 420
            // and item_slot_ex at 420+180*7 = 1680.
            Place(slot, new Vector2(420 + 180 * (i - 3), 1000), 120);
            slot.z = -50;
        }
    }

    /// <summary>
    /// Puts the dialog at z -6000 and gives it a yes button at x 700 and a no button at x 1200,
    /// both at y 400.
    /// </summary>
    private static void BuildDialog(RequestDialog<bool> dialog)
    {
        dialog.transform.localPosition = new Vector3(0, 0, -6000);
        foreach (bool answer in new[] { true, false })
        {
            GameObject buttonObject = new GameObject(answer ? "yes" : "no");
            buttonObject.transform.parent = dialog.transform;
            Button button = buttonObject.AddComponent<Button>();
            Place(button, new Vector2(answer ? 700 : 1200, 400), 100);
            // m_buttons and m_answers grow in step, so index 0 is the yes button with true and
            // index 1 the no button with false.
            dialog.m_buttons.Add(button);
            dialog.m_answers.Add(answer);
        }
    }

    /// <summary>The room's zones in a grid below the inventory's band, each with its collider.</summary>
    private static void LayOut(Component scene)
    {
        // The default grid has ten columns starting at x 120.
        LayOut(scene, 120, 10);
    }

    /// <summary>
    /// Zones are counted in child order, and children without an ActiveZone are skipped, so the
    /// grid has no holes.
    /// </summary>
    private static void LayOut(Component scene, float left, int columns)
    {
        int i = 0;
        foreach (Transform child in scene.transform)
        {
            ActiveZone zone = child.GetComponent<ActiveZone>();
            if (zone != null)
            {
                // Zone i goes to column i % columns and row i / columns, on a 170 grid from (left,
                // 150); with the default values, i 11 lands at (120+170, 150+170) = (290, 320).
                Place(zone, new Vector2(left + 170 * (i % columns), 150 + 170 * (i / columns)), 100);
                i++;
            }
        }
    }

    private static void Place(Component element, Vector2 pos, float size)
    {
        // Only x and y change; the element keeps its own z, so layering set elsewhere stays as it
        // was.
        element.transform.localPosition = new Vector3(pos.x, pos.y, element.transform.localPosition.z);
        // A collider that is already there keeps its size; only an element without one gets a
        // size-by-size square that is one deep.
        if (element.GetComponent<BoxCollider>() == null)
        {
            element.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
        }
    }

    /// <summary>
    /// Reads the named field as a Component through Field and returns its component of type T, so a
    /// field of any component type can yield its Sprite, Button or zone.
    /// </summary>
    private static T Get<T>(Component owner, string name) where T : Component
    {
        return Field<Component>(owner, name).GetComponent<T>();
    }

    private static ActiveZone Zone(Component owner, string name)
    {
        return Get<ActiveZone>(owner, name);
    }

    private static Button FindButton(string screen, string name)
    {
        // Finds the screen's root object by name, then its direct child by name, and returns that
        // child's Button.
        return GameObject.Find(screen).transform.Find(name).GetComponent<Button>();
    }

    private string Tip()
    {
        // Reads the text of the ingame panel's m_tip child; the tests compare it with localized
        // tip strings.
        return m_ingame.transform.Find("m_tip").GetComponent<TextMesh>().text;
    }

    private static void Console(string line)
    {
        // The backquote key opens the console, the command is typed, one frame lets it run, and
        // the same key closes the console again.
        Key(KeyCode.BackQuote);
        Player.TypeLine(line);
        Frames();
        Key(KeyCode.BackQuote);
    }

    /// <summary>Clicks a slot to take its tool, then clicks the zone with it.</summary>
    private void Use(string toolName, Component zone)
    {
        // List.Find gives null when no slot holds the tool, so the tool must first be in one of
        // m_inventory.slots.
        Click(m_inventory.slots.Find(slot => slot.tool != null && slot.tool.name == toolName));
        Click(zone);
    }

    /// <summary>
    /// A finger holds on the tool's slot until the tool is picked up, then lets it go over the zone.
    /// </summary>
    private void Drag(string toolName, Component zone)
    {
        // The mouse goes to the centre of the tool's slot collider.
        MouseAt(m_inventory.slots.Find(slot => slot.tool != null && slot.tool.name == toolName).collider.bounds.center);
        // A stationary touch is set while the button is held, so the input reads as a finger
        // resting on the slot.
        UnityEngine.Input.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Stationary));
        Press();
        // After 0.3 seconds of holding, the tool is expected to be the active tool; the assert
        // stops the drag here if it is not.
        Seconds(0.3f);
        Assert.Equal(toolName, m_inventory.activeTool.name);
        MouseAt(zone.GetComponent<Collider>().bounds.center);
        // Touches are cleared before the release so that the finger lifts over the zone.
        UnityEngine.Input.SetTouches();
        Release();
    }

    [Fact]
    public void InventoryTakesAFoundToolScrollsDropsOnZonesAndLocks()
    {
        StartGame("01_prison_wh", false);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();

        // Taking the spoon opens the inventory at once, but its slot stays empty until the tool's
        // flight ends a second later.
        Click(Zone(prison, "m_zoneTakeSpoon"));
        Assert.True(m_inventory.opened);
        Assert.Null(m_inventory.slots[0].tool);
        Seconds(1);
        Assert.Equal("01_spoon", m_inventory.slots[0].tool.name);
        Assert.True(Field<Sprite>(prison, "m_layerSpoon") == null);
        CloseToolFound();

        // One tool is added directly and six through the console, so together with the spoon there
        // are eight tools.
        Tools.Add("01_triangular_puzzle");
        Console("addtool 01_collar 01_fork 02_diamond 02_violin 04_crystal_pink 05_handle");
        InventorySlot puzzle = m_inventory.slots.Find(slot => slot.tool.name == "01_triangular_puzzle");
        // The puzzle's slot shows its count as 1/3 as soon as it is added.
        Assert.Equal("1/3", Field<TextMesh>(puzzle, "m_count").text);
        Assert.Equal("01_triangular_puzzle", m_inventory.slots[6].tool.name);

        // One click on the right arrow and a second of scrolling bring the spoon into slot 6.
        Click(Get<Button>(m_inventory, "m_buttonScrollRight"));
        Seconds(1);
        Assert.Equal("01_spoon", m_inventory.slots[6].tool.name);

        // The fork on the collar zone only gives the 01_wrong_fork tip; the spoon there is used
        // and leaves no active tool, while the player still owns it.
        Use("01_fork", Zone(prison, "m_zoneApplyCollar"));
        Assert.Equal(Localization.GetString("01_wrong_fork", "tips"), Tip());
        Use("01_spoon", Zone(prison, "m_zoneApplyCollar"));
        Seconds(1);
        Assert.Null(m_inventory.activeTool);
        Assert.True(Tools.Have("01_spoon"));

        // Dragging the collar onto the same zone uses it up: it leaves Tools and every slot, and
        // the push-collar zone is shown.
        Drag("01_collar", Zone(prison, "m_zoneApplyCollar"));
        Seconds(1);
        Assert.False(Tools.Have("01_collar"));
        Assert.DoesNotContain(m_inventory.slots, slot => slot.tool != null && slot.tool.name == "01_collar");
        Assert.True(Shown(Zone(prison, "m_zonePushCollar")));

        // Hovering in the top band at y 1060 opens the bar, and clicking the unlocked button locks
        // it, so it stays open after the mouse moves down to 500 and inventory_locked is set.
        MouseAt(new Vector2(960, 1060));
        Seconds(0.5f);
        Assert.True(m_inventory.opened);
        Click(Get<Button>(m_inventory, "m_btnInventoryUnlocked"));
        MouseAt(new Vector2(960, 500));
        Seconds(0.5f);
        Assert.True(GameState.Has("inventory_locked"));
        Assert.True(m_inventory.opened);
        // Clicking the locked button unlocks the bar, so half a second after the mouse moves away
        // it closes.
        MouseAt(new Vector2(960, 1060));
        Click(Get<Button>(m_inventory, "m_btnInventoryLocked"));
        MouseAt(new Vector2(960, 500));
        Seconds(0.5f);
        Assert.False(m_inventory.opened);
    }

    [Fact]
    public void PrisonTutorialSpoonCollarGateZoomAndReloadFromGameState()
    {
        StartGame("01_prison_wh", true);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();
        Assert.Equal(0, Tutorial.currentStep);
        // At step 0, clicking the collar zone leaves the tip empty.
        Click(Zone(prison, "m_zoneApplyCollar"));
        Assert.Equal(string.Empty, Tip());

        // Taking the spoon moves the tutorial to step 1 at once, before the tool's flight ends.
        Click(Zone(prison, "m_zoneTakeSpoon"));
        Assert.Equal(1, Tutorial.currentStep);
        Seconds(1);
        Assert.True(Tools.Have("01_spoon"));
        CloseToolFound();

        // The hint button's handler count is saved so that it can be checked after the tutorial's
        // steps have run.
        int hintHandlers = m_ingame.btnHint.onMouseClick.GetInvocationList().Length;
        Click(Zone(prison, "m_zoneZoomFloor"));
        Frames(2);
        Scene_01_zoom_floor floor = Top<Scene_01_zoom_floor>();
        // The floor zoom brings step 3 and locks the inventory; using the spoon there brings step
        // 4 and unlocks it.
        Assert.Equal(3, Tutorial.currentStep);
        Assert.True(GameState.Has("inventory_locked"));
        Use("01_spoon", Zone(floor, "m_zoneApplySpoon"));
        Assert.Equal(4, Tutorial.currentStep);
        Assert.False(GameState.Has("inventory_locked"));
        Seconds(3);
        // After three seconds, a click at (100, 700) returns to the prison, and the tutorial is
        // then at step 10.
        Click(new Vector2(100, 700));
        Frames(2);
        Assert.Same(prison, App.screenStack.Top());
        Assert.Equal(10, Tutorial.currentStep);
        Assert.Equal(hintHandlers, m_ingame.btnHint.onMouseClick.GetInvocationList().Length);
        // Pressing hint then moves the tutorial to step 11.
        Click(m_ingame.btnHint);
        Assert.Equal(11, Tutorial.currentStep);

        Console("addtool 01_collar");
        Use("01_collar", Zone(prison, "m_zoneApplyCollar"));
        Seconds(1);
        // The mouse is moved aside, then two touches start 200 apart and spread to 240, each
        // moving 20 outwards; the room's scale is expected to reach 240/200 = 1.2, checked to
        // three decimals.
        MouseAt(new Vector2(960, 800));
        UnityEngine.Input.SetTouches(new Touch(0, new Vector2(400, 400), TouchPhase.Began), new Touch(1, new Vector2(600, 400), TouchPhase.Began));
        Frames();
        UnityEngine.Input.SetTouches(new Touch(0, new Vector2(380, 400), new Vector2(-20, 0), TouchPhase.Moved, 1), new Touch(1, new Vector2(620, 400), new Vector2(20, 0), TouchPhase.Moved, 1));
        Frames();
        UnityEngine.Input.SetTouches();
        Assert.Equal(1.2f, prison.transform.localScale.x, 3);
        // Pushing the collar sets the scale back to one, shows the after-push tip and shows each
        // of the four zones listed.
        Click(Zone(prison, "m_zonePushCollar"));
        Seconds(1);
        Assert.Equal(Vector3.one, prison.transform.localScale);
        Assert.Equal(Localization.GetString("01_after_push_collar", "tips"), Tip());
        foreach (string zone in new[] { "m_portalForwardStatue", "m_portalForwardMg", "m_zoneZoomHandbrake", "m_zoneTipSkeleton" })
        {
            Assert.True(Shown(Zone(prison, zone)), zone);
        }

        // The return button is hidden in the room itself; it is used here to leave the dog zoom.
        Assert.False(Shown(m_ingame.btnReturn));
        Click(Zone(prison, "m_zoneZoomDog"));
        Frames(2);
        Assert.NotNull(Top<Scene_01_zoom_dog>());
        Click(m_ingame.btnReturn);
        Frames(2);
        Assert.Same(prison, App.screenStack.Top());
        Assert.True(Shown(Get<Sprite>(prison, "m_layerFrontPlaneEnd")));

        // Loading the room again builds a new instance whose layers and zones follow GameState:
        // the spoon layer is inactive, the push-collar zone hidden, the handle, statue portal and
        // front plane shown, and the tutorial is still at step 11.
        App.LoadLevel("01_prison_wh");
        Frames(2);
        Scene_01_prison_wh again = Top<Scene_01_prison_wh>();
        Assert.NotSame(prison, again);
        Assert.False(Get<Sprite>(again, "m_layerSpoon").gameObject.activeSelf);
        Assert.False(Shown(Zone(again, "m_zonePushCollar")));
        Assert.True(Shown(Get<Sprite>(again, "m_layerHandleLeft")));
        Assert.True(Shown(Zone(again, "m_portalForwardStatue")));
        Assert.True(Shown(Get<Sprite>(again, "m_layerFrontPlaneEnd")));
        Assert.Equal(11, Tutorial.currentStep);
    }

    [Fact]
    public void ScrollArrowShiftsTheBarAgainOnASecondClick()
    {
        StartGame("01_prison_wh", false);
        // Nine tools fill every slot, so each slot has a tool for the name list, and the bar can
        // scroll.
        Console("addtool 01_spoon 01_collar 01_fork 02_diamond 02_violin 04_crystal_pink 05_handle 17_emblem 142_tail");
        List<string> before = m_inventory.slots.ConvertAll(slot => slot.tool.name);
        Button right = Get<Button>(m_inventory, "m_buttonScrollRight");

        Click(right);
        Seconds(1);
        // Each click on the arrow shifts the bar by one: before[1], then before[2], lands in slot
        // 0.
        Assert.Equal(before[1], m_inventory.slots[0].tool.name);
        Click(right);
        Seconds(1);
        Assert.Equal(before[2], m_inventory.slots[0].tool.name);
        // After the second shift, the right arrow is expected to be hidden.
        Assert.False(Shown(right));
    }

    [Fact]
    public void FoundToolScreenOpensAfterTheFlightAndItsCloseMovesTheTutorialOn()
    {
        StartGame("01_prison_wh", true);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();
        Click(Zone(prison, "m_zoneTakeSpoon"));
        // A second after the click, the found-tool screen is on top showing the spoon's localized
        // name, and the tutorial waits at step 1 until that screen is closed.
        Seconds(1);
        Assert.Equal(Tools.Get("01_spoon").localizedName, Top<ToolFoundScreen>().m_content.text);
        Assert.Equal(1, Tutorial.currentStep);
        CloseToolFound();
        Assert.Same(prison, App.screenStack.Top());
        Assert.Equal(2, Tutorial.currentStep);
        // Closing the screen returns to the prison, moves the tutorial to step 2 and brings a
        // tutorial_step_2 object.
        Assert.NotNull(GameObject.Find("tutorial_step_2"));

        Click(Zone(prison, "m_zoneZoomFloor"));
        Scene_01_zoom_floor floor = Top<Scene_01_zoom_floor>();
        Assert.Equal(3, Tutorial.currentStep);
        Use("01_spoon", Zone(floor, "m_zoneApplySpoon"));
        Seconds(3);
        Click(Zone(floor, "m_zoneTakeFork"));
        Seconds(1);
        // The fork keeps the tutorial at step 4 until its found screen closes, which brings step 5
        // and its object.
        Assert.Equal(4, Tutorial.currentStep);
        CloseToolFound();
        Assert.Equal(5, Tutorial.currentStep);
        Assert.NotNull(GameObject.Find("tutorial_step_5"));
    }

    [Fact]
    public void HintMarksWhereToActAndKeepsItsCooldown()
    {
        StartGame("01_prison_wh", false);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();
        Sprite marker = Field<Sprite>(m_ingame, "m_hintMarker");
        Click(Zone(prison, "m_zoneTakeSpoon"));
        Seconds(1);
        CloseToolFound();
        // With only the spoon owned, pressing hint shows no marker and leaves the cooldown at 0.
        Click(m_ingame.btnHint);
        Assert.False(marker.visible);
        Assert.Equal(0f, m_ingame.hintCooldown);

        Console("addtool 01_collar");
        // Once the collar is owned, hint places the marker on the collar zone's x and y and sets
        // hint_cooldown in GameState to between 59 and 60.
        Click(m_ingame.btnHint);
        Assert.True(marker.visible);
        Assert.Equal((Vector2)Zone(prison, "m_zoneApplyCollar").transform.position, (Vector2)marker.transform.position);
        Assert.InRange((float)GameState.Get("hint_cooldown"), 59f, 60f);
        // The marker is gone after two seconds, and pressing hint again during the cooldown shows
        // none.
        Seconds(2);
        Assert.False(marker.visible);
        Click(m_ingame.btnHint);
        Assert.False(marker.visible);
    }

    [Fact]
    public void RoomAfterTheIntroShowsThePanelAndItsMenuButtonOpensTheMenu()
    {
        // The intro and menu levels are registered before StartGame so that they can be built when
        // the game asks for them.
        OnLevel("00_intro", () => Build<Scene_00_intro>("00_intro"));
        OnLevel("ingame_menu", () => Build<IngameMenuScreen>("ingame_menu"));
        StartGame("00_intro", false);
        // The panel is hidden during the intro; after 1.2 seconds the prison follows with the
        // tutorial dialog, which StartGame did not see in time, so it is answered here.
        Assert.False(IngamePanel.visible);
        Seconds(1.2f);
        Click(FindButton("tutorial_dialog", "no"));
        Assert.NotNull(Top<Scene_01_prison_wh>());
        Assert.True(IngamePanel.visible);

        Click(m_ingame.transform.Find("m_btnMenu"));
        Assert.NotNull(Top<IngameMenuScreen>());
        // Escape closes the menu and returns to the prison.
        Key(KeyCode.Escape);
        Assert.NotNull(Top<Scene_01_prison_wh>());
    }

    [Fact]
    public void ZoomDogTakesTheForkThenGivesTheCollarAndCloses()
    {
        StartGame("01_prison_wh", false);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();
        Console("addtool 01_spoon 01_fork");
        Click(Zone(prison, "m_zoneZoomDog"));
        Frames(2);
        Scene_01_zoom_dog dog = Top<Scene_01_zoom_dog>();
        // The dog zoom's global hint candidate is the fork zone's x and y.
        Assert.Equal((Vector2)Zone(dog, "m_zoneApplyFork").transform.position, dog.GlobalHintCandidate());

        Use("01_spoon", Zone(dog, "m_zoneApplyFork"));
        Assert.Equal(Localization.GetString("01_wrong_spoon", "tips"), Tip());
        Use("01_fork", Zone(dog, "m_zoneApplyFork"));
        Seconds(1);
        Assert.False(Tools.Have("01_fork"));
        // Taking the collar and closing its found screen leaves the zoom; the prison then hides
        // the dog zoom zone and shows its end layer and tip zone.
        Click(Zone(dog, "m_zoneTakeCollar"));
        Seconds(1);
        CloseToolFound();

        Assert.True(Tools.Have("01_collar"));
        Assert.Same(prison, App.screenStack.Top());
        Assert.False(Shown(Zone(prison, "m_zoneZoomDog")));
        Assert.True(Shown(Get<Sprite>(prison, "m_layerDogEnd")));
        Assert.True(Shown(Zone(prison, "m_zoneTipDog")));
    }

    [Fact]
    public void ZoomFloorOpensTheFloorGivesForkPageAndPuzzlePiece()
    {
        StartGame("01_prison_wh", false);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();
        Click(Zone(prison, "m_zoneZoomFloor"));
        Scene_01_zoom_floor floor = Top<Scene_01_zoom_floor>();
        // Without the spoon, the floor zone gives the 01_no_spoon tip.
        Click(Zone(floor, "m_zoneApplySpoon"));
        Assert.Equal(Localization.GetString("01_no_spoon", "tips"), Tip());

        Console("addtool 01_spoon");
        Use("01_spoon", Zone(floor, "m_zoneApplySpoon"));
        Seconds(3);
        Click(Zone(floor, "m_zoneTakeFork"));
        Seconds(1);
        CloseToolFound();
        // Taking the paper shows its big layer, and clicking that layer adds page_2 to the
        // journal.
        Click(Zone(floor, "m_zoneTakePaper"));
        Assert.True(Shown(Get<Sprite>(floor, "m_layerPaperBig")));
        Click(Get<Sprite>(floor, "m_layerPaperBig"));
        Seconds(1);
        Assert.Contains("page_2", Profiles.current.journal.pages);
        Click(Zone(floor, "m_zoneTakePuzzlePart"));
        Seconds(1);
        CloseToolFound();

        // The puzzle piece sets piecesFound to 1; the zoom then closes back to the prison with the
        // floor zone and fork layer hidden.
        Assert.Equal(1, Tools.Get("01_triangular_puzzle").piecesFound);
        Assert.True(Tools.Have("01_fork"));
        Assert.Same(prison, App.screenStack.Top());
        Assert.False(Shown(Zone(prison, "m_zoneZoomFloor")));
        Assert.False(Shown(Get<Sprite>(prison, "m_layerFork")));
        Assert.True(Shown(Get<Sprite>(prison, "m_layerFrontPlaneEnd")));
    }

    [Fact]
    public void ZoomHandbrakeTakesTheHandleAndItsLeversOpenTheGates()
    {
        StartGame("01_prison_wh", false);
        Scene_01_prison_wh prison = Top<Scene_01_prison_wh>();
        Console("addtool 05_handle");
        // The zoom is loaded straight through App.LoadScreen instead of through a zone in the
        // room.
        App.LoadScreen("01_zoom_handbrake");
        Frames(2);
        Scene_01_zoom_handbrake handbrake = Top<Scene_01_zoom_handbrake>();
        // Two clicks without the handle give the second no-handle tip, 01_no_handle_2.
        Click(Zone(handbrake, "m_zoneApplyHandle"));
        Click(Zone(handbrake, "m_zoneApplyHandle"));
        Assert.Equal(Localization.GetString("01_no_handle_2", "tips"), Tip());

        Use("05_handle", Zone(handbrake, "m_zoneApplyHandle"));
        Seconds(1);
        // The left lever gives only a tip; the right lever closes the zoom, and the prison shows
        // the right lever's end layer.
        Click(Zone(handbrake, "m_zonePushLeverLeft"));
        Assert.Equal(Localization.GetString("01_left_level", "tips"), Tip());
        Click(Zone(handbrake, "m_zonePushLeverRight"));
        Seconds(1);
        Assert.Same(prison, App.screenStack.Top());
        Assert.True(Shown(Get<Sprite>(prison, "m_layerLevelRightEnd")));

        // When the zoom is opened again, the right lever's zone is hidden; the middle lever closes
        // the zoom, sets 01_zoom_handbrake_disabled and shows the skeleton portal.
        App.LoadScreen("01_zoom_handbrake");
        Frames(2);
        handbrake = Top<Scene_01_zoom_handbrake>();
        Assert.False(Shown(Zone(handbrake, "m_zonePushLeverRight")));
        Click(Zone(handbrake, "m_zonePushLeverMiddle"));
        Seconds(1);
        Assert.Same(prison, App.screenStack.Top());
        Assert.True(GameState.Has("01_zoom_handbrake_disabled"));
        Assert.True(Shown(Zone(prison, "m_portalForwardSkeleton")));
    }

    [Fact]
    public void SkeletonRoomGivesViolinAndDiamondAndRebuildsOnReturn()
    {
        StartGame("02_skeleton_wh", false);
        Scene_02_skeleton_wh skeleton = Top<Scene_02_skeleton_wh>();
        // Entering the room adds page_6 to the journal; the room starts at x -240, and the right
        // scroll zone moves it to -480 and swaps which scroll zone is shown.
        Assert.Contains("page_6", Profiles.current.journal.pages);
        Assert.Equal(-240, skeleton.transform.localPosition.x);
        Click(skeleton.m_zoneScrolledRight);
        Seconds(1);
        Assert.Equal(-480, skeleton.transform.localPosition.x);
        Assert.False(Shown(skeleton.m_zoneScrolledRight));
        Assert.True(Shown(skeleton.m_zoneScrolledLeft));
        Console("addtool 17_treble_clef");

        Use("17_treble_clef", Zone(skeleton, "m_zoneApplyTrebleClef"));
        Seconds(1);
        Click(Zone(skeleton, "m_zoneTakeViolin"));
        Seconds(1);
        CloseToolFound();
        Click(Zone(skeleton, "m_zonePushSkeleton"));
        Seconds(2);
        Assert.Equal(Localization.GetString("02_after_push_skeleton", "tips"), Tip());
        Click(Zone(skeleton, "m_zoneTakeDiamond"));
        Seconds(1);
        CloseToolFound();
        Assert.True(Tools.Have("02_violin"));
        Assert.True(Tools.Have("02_diamond"));

        Click(m_ingame.btnReturn);
        Frames(2);
        // Leaving may put either the prison or a request dialog on top, so either one is accepted.
        Assert.NotNull(Top<Scene_01_prison_wh>() ?? (object)Top<RequestDialog<bool>>());
        App.LoadLevel("02_skeleton_wh");
        Frames(2);
        skeleton = Top<Scene_02_skeleton_wh>();
        // After a reload, the four used zones stay hidden and the skeleton tip zone is shown.
        foreach (string zone in new[] { "m_zoneApplyTrebleClef", "m_zoneTakeViolin", "m_zonePushSkeleton", "m_zoneTakeDiamond" })
        {
            Assert.False(Shown(Zone(skeleton, zone)), zone);
        }
        Assert.True(Shown(Zone(skeleton, "m_zoneTipSkeleton")));
    }
}
