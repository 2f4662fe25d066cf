// First floors, kitchen, their zooms and the diary, played as a player would: each level is built
// when the game asks for it, and clicks reach it through App's own mouse code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using CompositionTool;
using Xunit;

/// <summary>
/// Plays the first floors, the kitchen, their zooms and the diary as a player would, with each
/// level built only when the game requests it. StartGame registers builders for the shared panels,
/// the diary, the achievement screen and the room, then starts a profile and the level.
/// FirstFloorWith and Kitchen set game flags and load the level again, so the scene's start-up code
/// sees those flags. Builders give each zone a known screen position and a collider so clicks reach
/// it through App's mouse code, and Get reads private fields by reflection. Any exception the
/// engine logs during the run fails the test in Dispose.
/// </summary>
public class FloorsTests : GameTest
{
    /// <summary>
    /// Set by the level builders once the game loads the panels; null until StartGame's frames have
    /// run.
    /// </summary>
    private IngamePanel m_ingame;
    private InventoryPanel m_inventory;
    private readonly List<string> m_exceptions = new List<string>();

    public FloorsTests()
    {
        // Only messages logged as exceptions are kept; errors and warnings do not fail the test.
        Debug.messageLogged += (type, message) => { if (type == LogType.Exception) m_exceptions.Add(message); };
    }

    /// <summary>An exception the engine caught and logged during the play fails the test too.</summary>
    public override void Dispose()
    {
        // Base teardown runs first, so exceptions logged while it shuts the app down are caught by
        // the check as well.
        base.Dispose();
        Assert.Empty(m_exceptions);
    }

    /// <summary>A new game in the room, with the panels, the diary and the achievement screen.</summary>
    private T StartGame<T>(string level, Action<T> fill = null) where T : Screen
    {
        OnLevel("ingame_panel", () => m_ingame = Build<IngamePanel>("ingame_panel", panel =>
        {
            panel.transform.localPosition = new Vector3(0, 0, -8000);
            // Get resolves the field to its component, so Place moves the diary button itself and
            // gives it an 80-unit collider.
            Place(Get<Component>(panel, "m_btnDiary"), new Vector2(100, 60), 80);
        }));
        // Both inventory variants are built the same way, and whichever one the game loads becomes
        // m_inventory.
        OnLevel("inventory_panel", () => m_inventory = Build<InventoryPanel>("inventory_panel", QuestTests.BuildInventory));
        OnLevel("inventory_panel_small", () => m_inventory = Build<InventoryPanel>("inventory_panel_small", QuestTests.BuildInventory));
        OnLevel("diary_screen", () => Build<DiaryScreen>("diary_screen", BuildDiary));
        OnLevel("achievement_screen", () => Build<AchievementScreen>("achievement_screen", screen =>
        {
            screen.transform.localPosition = new Vector3(0, 0, -7000);
            // The tests index m_frogs by AchievementScreen.Frog values, so one sprite is added for
            // each value they use.
            for (int i = 0; i < 3; i++)
            {
                screen.m_frogs.Add(new GameObject("frog" + i).AddComponent<Sprite>());
                screen.m_frogs[i].transform.parent = screen.transform;
            }
            // The fade is what the tests click to close the screen, so it gets a 2000-unit
            // collider centred on the screen.
            Place(screen.m_fade, new Vector2(960, 540), 2000);
        }));
        ToolFoundLevel();
        T built = null;
        // Room runs before the caller's fill, so fill can move zones Room has already placed;
        // built stays null if the game never requests the level.
        OnLevel(level, () => built = Build<T>(level, room => { Room(room); if (fill != null) fill(room); }));

        StartApp();
        Profiles.AddProfile("player", true);
        App.StartPlaying(level);
        Frames(2);
        return built;
    }

    /// <summary>The arrows, close and tab buttons in a row; each tab button sits on its tab sprite.</summary>
    private static void BuildDiary(DiaryScreen diary)
    {
        string[] buttons = { "m_buttonLeft", "m_buttonRight", "m_buttonClose", "m_buttonTabAchievement", "m_buttonTabDiary" };
        for (int i = 0; i < buttons.Length; i++)
        {
            Button button = Get<Button>(diary, buttons[i]);
            // Indices 3 and 4 are the two tab buttons; each is moved under its own tab sprite,
            // which gets a renderer and material.
            if (i > 2)
            {
                Sprite tab = new GameObject(buttons[i] + "_tab").AddComponent<Sprite>();
                tab.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprite"));
                tab.transform.parent = diary.transform;
                button.transform.parent = tab.transform;
            }
            // The five buttons sit on one row at y 540 and x 300, 600, 900, 1200 and 1500.
            Place(button, new Vector2(300 + 300 * i, 540), 100);
        }
        Get<List<CompositionSequence>>(diary, "m_animCaterpillar").Add(new GameObject("caterpillar").AddComponent<CompositionSequence>());
        Place(Get<Component>(diary, "m_fade"), new Vector2(960, 800), 100);
    }

    /// <summary>The room's zones in a grid; "portal_back" is a zone the room finds by name.</summary>
    private static void Room(Component room)
    {
        // Added before the loop, so portal_back is placed in the grid too.
        new GameObject("portal_back").AddComponent<ActiveZone>().transform.parent = room.transform;
        int i = 0;
        foreach (Transform child in room.transform)
        {
            // Only zone children advance i, so i counts zones and not every child.
            if (child.GetComponent<ActiveZone>() != null)
            {
                // Ten zones per row, 170 apart: zone 0 is at (120, 150), zone 9 at (1650, 150) and
                // zone 10 at (120, 320).
                Place(child, new Vector2(120 + 170 * (i % 10), 150 + 170 * (i / 10)), 100);
                i++;
            }
        }
    }

    /// <summary>A picture twice the screen's width, so the room scrolls.</summary>
    private static void Wide(Component room)
    {
        Sprite picture = new GameObject("picture").AddComponent<Sprite>();
        picture.transform.parent = room.transform;
        picture.omitColliderAutoCreation = true;
        // 3840 is twice the 1920 width of the screen used in these tests.
        picture.width = 3840;
        picture.height = 1080;
    }

    private static void Place(Component element, Vector2 pos, float size)
    {
        // Keeps the element's z so its depth order is not changed.
        element.transform.localPosition = new Vector3(pos.x, pos.y, element.transform.localPosition.z);
        // An element that already has a collider keeps it, and size is ignored.
        if (element.GetComponent<Collider>() == null)
        {
            element.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
        }
    }

    private static T Get<T>(object owner, string name)
    {
        object value = Field<object>(owner, name);
        // If the field holds a Component and T is a Component type, the T on the same GameObject
        // is returned, so a Button field can be read as a Component; otherwise the value is cast
        // as is, as for the lists.
        return value is Component && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)((Component)value).GetComponent(typeof(T)) : (T)value;
    }

    private static ActiveZone Zone(Component owner, string name)
    {
        return Get<ActiveZone>(owner, name);
    }

    private string Tip()
    {
        // The text the in-game panel currently shows as its tip.
        return Get<TextMesh>(m_ingame, "m_tip").text;
    }

    private static string Tip(string key)
    {
        // The localized text for a key in the "tips" table, which is compared with what the panel
        // shows.
        return Localization.GetString(key, "tips");
    }

    private void Use(string toolName, Component zone)
    {
        // The inventory is reloaded so the new tool gets a slot, and one step lets it appear
        // before its slot is clicked.
        Tools.Add(toolName);
        InventoryPanel.Reload(true);
        Frames();
        // Selecting the slot picks up the tool, and the next click applies it to the zone.
        Click(m_inventory.slots.Find(slot => slot.tool != null && slot.tool.name == toolName));
        Click(zone);
    }

    [Fact]
    public void DiaryBrowsesPagesAndPapersRunsItsStepAndCloses()
    {
        Scene_104_first_floor_wh room = StartGame<Scene_104_first_floor_wh>("104_first_floor_wh");
        // A second diary page besides the ones the game adds itself.
        Profiles.current.journal.AddPage("page_1");
        Click(new Vector2(960, 540));
        Frames(2);
        // Setting the tutorial back to step 8 makes the diary part of the tutorial.
        GameState.Set("tutorial_choise_done", true);
        Tutorial.instance.RevertStep(8);
        GameState.Set("STANDART_GAME_HAS_COMPLETE", true);

        Click(m_ingame.btnDiary);
        Frames(2);
        DiaryScreen diary = Top<DiaryScreen>();
        Assert.NotNull(diary);
        // The "Cannot load prefab" lines show which page the diary tried to show; it opens on page
        // 24, the last one.
        Assert.Contains("Cannot load prefab page_24", m_log);
        Button left = Get<Button>(diary, "m_buttonLeft");
        Button right = Get<Button>(diary, "m_buttonRight");
        // On the last page only the left arrow is shown.
        Assert.True(Shown(left));
        Assert.False(Shown(right));

        // During this tutorial step the close button leaves the diary open; clicking the fade
        // moves the tutorial on to step 9.
        Click(Get<Button>(diary, "m_buttonClose"));
        Assert.Same(diary, Top<DiaryScreen>());
        Click(Get<ColorPlane>(diary, "m_fade"));
        Assert.Equal(9, Tutorial.currentStep);

        Click(left);
        Assert.Contains("Cannot load prefab page_1", m_log);
        Assert.False(Shown(left));
        Assert.True(Shown(right));

        // Without sign-in, the achievement tab shows the paper frog pages, starting at
        // paper_frog_3.
        Click(Get<Button>(diary, "m_buttonTabAchievement"));
        Assert.False(GameCenter.instance.authenticated);
        Assert.Null(GameCenter.instance.authenticateFinish);
        Assert.Contains("Social: sign-in is not available, not authenticated", m_log);
        Assert.DoesNotContain("Social: ShowAchievementsUI", m_log);
        Assert.Contains("Cannot load prefab achievement/paper_frog_3", m_log);
        Click(left);
        Assert.Contains("Cannot load prefab achievement/paper_frog_2", m_log);

        // Escape closes the diary and returns the room to the top of the stack.
        Key(KeyCode.Escape);
        Frames(2);
        Assert.Same(room, App.screenStack.Top());
        Click(m_ingame.btnDiary);
        Frames(2);
        diary = Top<DiaryScreen>();
        // Reopened, the diary shows no left arrow.
        Assert.False(Shown(Get<Button>(diary, "m_buttonLeft")));
        Click(Get<Button>(diary, "m_buttonClose"));
        Frames(2);
        Assert.Same(room, App.screenStack.Top());
    }

    /// <summary>The wide first floor; the pan goes book, aquarium, floor zoom.</summary>
    private static void FirstFloor(Scene_04_first_floor_wh room)
    {
        Wide(room);
        // The book zone at x 3000 lies in the right half of the wide picture, the aquarium at x
        // 400 in the left.
        Place(Zone(room, "m_portalForwardBook"), new Vector2(3000, 500), 100);
        Place(Zone(room, "m_portalForwardAquarium"), new Vector2(400, 500), 100);
        Place(Zone(room, "m_zoneZoomFloor"), new Vector2(2000, 300), 100);
        Place(Zone(room, "m_portalForwardUpstair"), new Vector2(2400, 500), 100);
    }

    [Fact]
    public void FirstFloorPansOnceWithInputBlockedThenJumpsToTheFloor()
    {
        Scene_04_first_floor_wh room = StartGame<Scene_04_first_floor_wh>("04_first_floor_wh", FirstFloor);
        ColorPlane blocker = Get<ColorPlane>(room, "m_inputBlocker");
        // Input is blocked while the opening pan runs.
        Assert.True(Shown(blocker));
        Assert.Equal(0, room.transform.localPosition.x);
        Seconds(2.5f);
        // After 2.5 s the room has slid left by one screen width, so the right half is showing.
        Assert.Equal(-1920, room.transform.localPosition.x);
        Assert.Equal(string.Empty, Tip());
        // At 5.5 s the pan is over: the blocker hides, the entry tip shows and the room rests at
        // -1040.
        Seconds(3);
        Assert.False(Shown(blocker));
        Assert.Equal(Tip("04_first_in"), Tip());
        Assert.Equal(-1040, room.transform.localPosition.x);

        // Loading the level again skips the pan and keeps the rest position.
        App.LoadLevel("04_first_floor_wh");
        Frames(2);
        room = Top<Scene_04_first_floor_wh>();
        Assert.False(Shown(Get<ColorPlane>(room, "m_inputBlocker")));
        Assert.Equal(-1040, room.transform.localPosition.x);
        Assert.True(Shown(room.m_zoneScrolledLeft));
        Assert.True(Shown(room.m_zoneScrolledRight));
    }

    [Fact]
    public void FirstFloorScrollEdgesCompleteTheScrollStep()
    {
        StartGame<Scene_04_first_floor_wh>("04_first_floor_wh", FirstFloor);
        // Six seconds let the opening pan finish before the tutorial is set back to step 16.
        Seconds(6);
        GameState.Set("tutorial_choise_done", true);
        Tutorial.instance.RevertStep(16);
        App.LoadLevel("04_first_floor_wh");
        Frames(2);
        Scene_04_first_floor_wh room = Top<Scene_04_first_floor_wh>();
        // The blocker shows again while the scroll step of the tutorial is pending.
        Assert.True(Shown(Get<ColorPlane>(room, "m_inputBlocker")));

        // A click near the right edge at the scroll zone's height scrolls the room a full screen
        // and completes step 16.
        Click(new Vector2(1900, room.m_zoneScrolledRight.transform.position.y));
        Seconds(1);
        Assert.Equal(-1920, room.transform.localPosition.x);
        Assert.False(Shown(room.m_zoneScrolledRight));
        Assert.Equal(17, Tutorial.currentStep);
        Assert.False(Shown(Get<ColorPlane>(room, "m_inputBlocker")));

        // The left edge zone scrolls the room back to 0 and then hides.
        Click(room.m_zoneScrolledLeft);
        Seconds(1);
        Assert.Equal(0, room.transform.localPosition.x);
        Assert.False(Shown(room.m_zoneScrolledLeft));
    }

    /// <summary>The first floor after the pan, with these flags set as the game set them.</summary>
    private Scene_04_first_floor_wh FirstFloorWith(params string[] flags)
    {
        StartGame<Scene_04_first_floor_wh>("04_first_floor_wh", FirstFloor);
        OnLevel("04_zoom_floor", () => Build<Scene_04_zoom_floor>("04_zoom_floor", zoom =>
        {
            Room(zoom);
            // The two large layers are clicked to read the paper and the note, so they get
            // 200-unit colliders.
            Place(Get<Sprite>(zoom, "m_layerPaperBig"), new Vector2(960, 800), 200);
            Place(Get<Sprite>(zoom, "m_layerNoteBig"), new Vector2(960, 800), 200);
        }));
        // The pan must finish before the flags are set; loading the level again lets the scene
        // start up with them.
        Seconds(6);
        foreach (string flag in flags)
        {
            GameState.Set(flag, true);
        }
        App.LoadLevel("04_first_floor_wh");
        Frames(2);
        return Top<Scene_04_first_floor_wh>();
    }

    [Fact]
    public void FirstFloorOpensTheDoorAfterTheWebThenItsZoomAndLinks()
    {
        Scene_04_first_floor_wh room = FirstFloorWith("16_finished", "04_after_sb_finish", "04_mg_spiderweb_wh_complete");
        // With these flags the room opens at -1440, and the upstairs portal stays hidden until the
        // door opens.
        Assert.Equal(-1440, room.transform.localPosition.x);
        Assert.False(Shown(Zone(room, "m_portalForwardUpstair")));
        Seconds(1.2f);
        Assert.Equal(Tip("04_after_door_open"), Tip());
        Assert.False(Shown(Get<Sprite>(room, "m_layerDoorClose")));
        Assert.True(Shown(Get<Sprite>(room, "m_layerCrystal")));
        Assert.False(Get<CompositionSequence>(room, "m_animationChandelierBall").visible);
        Assert.False(Shown(Zone(room, "m_portalMgSpiderweb")));

        Click(Zone(room, "m_zoneZoomFloor"));
        Assert.NotNull(Top<Scene_04_zoom_floor>());
        // The click at (960, 20) lies below every grid zone, whose first row spans y 100 to 200,
        // so it closes the zoom.
        Click(new Vector2(960, 20));
        Frames(2);
        Assert.Same(room, Top<Scene_04_first_floor_wh>());

        Click(Zone(room, "m_portalForwardUpstair"));
        Assert.Equal("17_upstairs_wh", Application.requestedLevels[Application.requestedLevels.Count - 1]);
    }

    [Fact]
    public void ZoomFloorGivesPagesAndToolsThenDisablesItself()
    {
        Scene_04_first_floor_wh room = FirstFloorWith("16_finished", "04_after_sb_finish");
        Click(Zone(room, "m_zoneZoomFloor"));
        Scene_04_zoom_floor zoom = Top<Scene_04_zoom_floor>();
        // Applying with no emblem only shows a tip.
        Click(Zone(zoom, "m_zoneApplyEmblem"));
        Assert.Equal(Tip("04_no_emblem_1"), Tip());

        Click(Zone(zoom, "m_zoneTakePaper"));
        Assert.Equal(Tip("04_tip_paper"), Tip());
        // Reading the big paper adds page_13 to the diary.
        Click(Get<Sprite>(zoom, "m_layerPaperBig"));
        Seconds(1);
        Assert.Contains("page_13", Profiles.current.journal.pages);
        Click(Zone(zoom, "m_zoneTakeCrystalPink"));
        Seconds(1);
        CloseToolFound();

        // Use adds the emblem to the inventory, selects its slot and applies it to the zone.
        Use("17_emblem", Zone(zoom, "m_zoneApplyEmblem"));
        Seconds(1);
        Click(Zone(zoom, "m_zoneTakeNote"));
        Click(Get<Sprite>(zoom, "m_layerNoteBig"));
        Seconds(1);
        Assert.Contains("page_16", Profiles.current.journal.pages);
        Click(Zone(zoom, "m_zoneTakeCrystalGreen"));
        Seconds(1);
        CloseToolFound();
        // The zoom stays open until its last item, the broom key, is taken.
        Assert.Same(zoom, Top<Scene_04_zoom_floor>());
        Click(Zone(zoom, "m_zoneTakeKeyFromBroom"));
        Seconds(1);
        CloseToolFound();

        Assert.True(Tools.Have("04_key_from_broom") && Tools.Have("04_crystal_pink") && Tools.Have("17_crystal_green"));
        // After the last item the zoom closes itself, and the room's layers show the emptied
        // stash.
        Assert.Same(room, App.screenStack.Top());
        Assert.False(Shown(Zone(room, "m_zoneZoomFloor")));
        Assert.False(Shown(Get<Sprite>(room, "m_layerCrystal")));
        Assert.False(Shown(Get<Sprite>(room, "m_layerStash")));
        Assert.True(Shown(Get<Sprite>(room, "m_layerHole")));
        // The zoom-floor zone stays hidden after a reload, so its disabled state is saved.
        App.LoadLevel("04_first_floor_wh");
        Frames(2);
        Assert.False(Shown(Zone(Top<Scene_04_first_floor_wh>(), "m_zoneZoomFloor")));
    }

    [Fact]
    public void CutsceneEarnsThePinkFrogAchievementOnce()
    {
        Scene_04_first_floor_wh room = FirstFloorWith("16_finished");
        // With 16_finished set, the cutscene plays during these 59 s and ends on the achievement
        // screen.
        Seconds(59);
        AchievementScreen screen = Top<AchievementScreen>();
        Assert.True(screen.m_frogs[(int)AchievementScreen.Frog.pink].visible);
        Assert.False(screen.m_frogs[(int)AchievementScreen.Frog.blue].visible);
        Assert.Equal("5", screen.m_number.text);
        Assert.Equal("5", GameState.Get("last_earned_achievement"));
        // The earned achievement is also written to the achievements file in the profile's save
        // folder.
        Assert.Contains("5", System.IO.File.ReadAllLines(System.IO.Path.Combine(Profiles.GetSavePath(), "achievements")));
        Click(screen.m_fade);
        Frames(2);
        Assert.Same(room, App.screenStack.Top());
        Assert.Equal(Tip("04_after_sb_finish"), Tip());
        Assert.True(Shown(Zone(room, "m_zoneZoomFloor")));

        // With the blue frog flag set, a zoom visit makes the game show the achievement screen
        // again.
        GameState.Set("05_frog_blue_getout", true);
        Click(Zone(room, "m_zoneZoomFloor"));
        Click(new Vector2(960, 20));
        Frames(2);
        Assert.Equal(0f, GameState.Get("take_achievement"));
        Click(Top<AchievementScreen>().m_fade);
        Click(Zone(room, "m_zoneZoomFloor"));
        Click(new Vector2(960, 20));
        Frames(2);
        Assert.Same(room, App.screenStack.Top());
        // Both frog slots are read after the second visit, so the repeated zoom earned nothing
        // new.
        Assert.Equal("5_2", GameState.Get("achievement_frog_1") + "_" + GameState.Get("achievement_frog_0"));
    }

    /// <summary>The kitchen with one frog light, reloaded with these flags set.</summary>
    private Scene_142_kitchen_r Kitchen(params string[] flags)
    {
        // The frog's lights are a list the kitchen reads, so one Light is added to it.
        StartGame<Scene_142_kitchen_r>("142_kitchen_r", room => Get<List<Light>>(room, "m_lightFrog").Add(room.gameObject.AddComponent<Light>()));
        OnLevel("142_zoom_box", () => Build<Scene_142_zoom_box>("142_zoom_box", Room));
        OnLevel("140_zoom_spyglass", () => Build<Scene_140_zoom_spyglass>("140_zoom_spyglass", zoom =>
        {
            Room(zoom);
            for (int i = 0; i < 3; i++)
            {
                Sprite number = new GameObject("number" + i).AddComponent<Sprite>();
                number.transform.parent = zoom.transform;
                number.transform.localPosition = new Vector3(700 + 200 * i, 900, 0);
                // Each digit sprite gets ten frames, and the winning code is 1, 0, 2.
                number.framesCount = 10;
                Get<List<Sprite>>(zoom, "m_layerNumber").Add(number);
            }
            Get<List<int>>(zoom, "m_winNumber").AddRange(new[] { 1, 0, 2 });
        }));
        foreach (string flag in flags)
        {
            GameState.Set(flag, true);
        }
        App.LoadLevel("142_kitchen_r");
        Frames(2);
        return Top<Scene_142_kitchen_r>();
    }

    private static void CloseZoom()
    {
        // x 50 is left of the first grid column, which spans 70 to 170, so the click hits no zone
        // and closes the zoom.
        Click(new Vector2(50, 540));
        Frames(2);
    }

    [Fact]
    public void KitchenFrogIndicatesWaitsAndJumpsItsLightsFollowTheZooms()
    {
        Scene_142_kitchen_r kitchen = Kitchen("139_frog_getout");
        Animator frog = Get<Animator>(kitchen, "m_animatorFrog");
        Light light = Get<List<Light>>(kitchen, "m_lightFrog")[0];
        Timer wait = Get<Timer>(kitchen, "m_frogTimer");
        float left = wait.timeToFire;
        Click(Zone(kitchen, "m_zoneClickFrog"));
        // Clicking the frog pushes its timer back by about 4.3 s.
        Assert.InRange(wait.timeToFire - left, 4.2f, 4.4f);
        Assert.Equal(Tip("142_tip_frog"), Tip());
        Assert.Equal(1, frog.GetFloat("indicate"));
        Assert.False(Shown(Zone(kitchen, "m_zoneClickFrog")));
        // After 4.5 s the indicate animation has ended and the frog can be clicked again.
        Seconds(4.5f);
        Assert.Equal(0, frog.GetFloat("indicate"));
        Assert.True(Shown(Zone(kitchen, "m_zoneClickFrog")));
        // The loop ends when exp turns on or after 2000 frames, whichever comes first.
        for (int i = 0; i < 2000 && frog.GetFloat("exp") == 0; i++)
        {
            Frames();
        }
        Assert.Equal(1, frog.GetFloat("exp"));
        Seconds(7);
        Assert.Equal(0, frog.GetFloat("exp"));
        Assert.NotNull(Get<Timer>(kitchen, "m_frogTimer"));

        // The zoom turns the frog light off, and closing it with the shortcakes taken turns it
        // back on and makes the frog jump.
        Click(Zone(kitchen, "m_zoneZoomBox"));
        Frames(2);
        Assert.False(light.enabled);
        GameState.Set("142_take_shortcakes", true);
        CloseZoom();
        Assert.True(light.enabled);
        Assert.Equal(1, frog.GetFloat("jump"));
        Assert.False(Shown(Zone(kitchen, "m_zoneClickFrog")));
        Seconds(5);
        Assert.Equal(0, frog.GetFloat("jump"));
        Assert.Equal(1, frog.GetFloat("idles"));

        GameState.Set("142_shortcakes_applied", true);
        Click(Zone(kitchen, "m_zoneZoomBox"));
        CloseZoom();
        // Once the shortcakes are applied, closing the zoom destroys the frog; Unity's == then
        // reports it as null.
        Assert.True(frog == null);
    }

    [Fact]
    public void ZoomBoxOpensWithTheTailAndClosesWhenEmptied()
    {
        Scene_142_kitchen_r kitchen = Kitchen();
        Click(Zone(kitchen, "m_zoneZoomBox"));
        Scene_142_zoom_box box = Top<Scene_142_zoom_box>();
        Click(Zone(box, "m_zoneApplyTail"));
        // Two clicks with no tail bring up the second no-tail tip.
        Click(Zone(box, "m_zoneApplyTail"));
        Assert.Equal(Tip("142_no_tail_2"), Tip());
        Use("142_tail", Zone(box, "m_zoneApplyTail"));
        Seconds(1);
        Assert.Equal(Tip("142_after_apply_tail"), Tip());
        // Each take shows the tool-found screen, which must be closed before the next click.
        foreach (string zone in new[] { "m_zoneTakeButter", "m_zoneTakeMilk", "m_zoneTakeToyKitchenBoy" })
        {
            Click(Zone(box, zone));
            Seconds(1);
            CloseToolFound();
        }
        // Taking the last item closes the box and updates the kitchen's layers.
        Assert.Same(kitchen, App.screenStack.Top());
        Assert.True(Tools.Have("142_butter") && Tools.Have("142_milk") && Tools.Have("142_toy_kitchen_boy"));
        Assert.True(Shown(Get<Sprite>(kitchen, "m_layerCoverOpen")));
        Assert.False(Shown(Get<Sprite>(kitchen, "m_layerCow")));
        Assert.False(Shown(Get<Sprite>(kitchen, "m_layerButter")));
        Assert.False(Shown(Zone(kitchen, "m_zoneZoomBox")));
    }

    [Fact]
    public void SpyglassCodeKeepsItsDigitsPointsTheHintAndGivesTheChip()
    {
        Kitchen("140_take_paper", "140_mq_can_input_code");
        App.LoadScreen("140_zoom_spyglass");
        Frames(2);
        Scene_140_zoom_spyglass zoom = Top<Scene_140_zoom_spyglass>();
        // Entering the spyglass zoom clears this flag.
        Assert.False((bool)GameState.Get("140_mq_can_input_code"));
        List<Sprite> numbers = Get<List<Sprite>>(zoom, "m_layerNumber");
        Assert.False(Shown(Zone(zoom, "m_zoneNumber1")));
        Seconds(1);
        Assert.Equal(Tip("140_tip_use_code"), Tip());
        // The hint starts on the first digit.
        Assert.Equal((Vector2)numbers[0].transform.position, zoom.GlobalHintCandidate());
        Click(Zone(zoom, "m_zoneNumber1"));
        // With the digits at frame 0 and the code 1, 0, 2, one click on the first digit leaves
        // only the third wrong, so the hint moves to it.
        Assert.Equal((Vector2)numbers[2].transform.position, zoom.GlobalHintCandidate());
        CloseZoom();

        App.LoadScreen("140_zoom_spyglass");
        Frames(2);
        zoom = Top<Scene_140_zoom_spyglass>();
        // The digit chosen earlier is kept when the zoom is opened again.
        Assert.Equal(1, Get<List<Sprite>>(zoom, "m_layerNumber")[0].frame);
        // Two clicks move the third digit to 2, which solves the code and moves the hint to the
        // chip.
        Click(Zone(zoom, "m_zoneNumber3"));
        Click(Zone(zoom, "m_zoneNumber3"));
        Seconds(1);
        Assert.False(zoom.isNeededVisit);
        Assert.Equal((Vector2)Zone(zoom, "m_zoneTakeVegetableChip").transform.position, zoom.GlobalHintCandidate());
        Click(Zone(zoom, "m_zoneTakeVegetableChip"));
        Seconds(1);
        CloseToolFound();
        Seconds(1);
        Assert.Equal(1, Tools.Get("138_vegetable_chip").piecesFound);
        // Taking the chip closes the zoom, returns to the kitchen and disables the spyglass.
        Assert.IsType<Scene_142_kitchen_r>(App.screenStack.Top());
        Assert.True(GameState.Has("140_zoom_spyglass_disabled"));
    }

    [Fact]
    public void BonusFirstFloorEarnsTheYellowFrogOnceAndMovesIt()
    {
        StartGame<Scene_104_first_floor_wh>("104_first_floor_wh");
        // Starting this level earns the yellow frog at once, so the achievement screen is on top.
        AchievementScreen screen = Top<AchievementScreen>();
        Assert.True(screen.m_frogs[(int)AchievementScreen.Frog.yellow].visible);
        Assert.Equal("3", screen.m_number.text);
        Assert.Equal("18", GameState.Get("last_earned_achievement"));
        Click(screen.m_fade);
        Frames(2);
        Scene_104_first_floor_wh room = Top<Scene_104_first_floor_wh>();
        Assert.Equal(Tip("104_first_in"), Tip());
        Assert.Contains("page_24", Profiles.current.journal.pages);

        // Once this flag is set, the loaded level moves the yellow frog to (842, 408).
        GameState.Set("106_frog_yellow_getout", true);
        App.LoadLevel("104_first_floor_wh");
        Frames(2);
        room = Top<Scene_104_first_floor_wh>();
        Assert.Equal(new Vector2(842, 408), Get<Sprite>(room, "m_layerFrogYellow").pos);
        Click(Zone(room, "m_portalForwardMirror"));
        Assert.Equal("107_mirror_wh", Application.requestedLevels[Application.requestedLevels.Count - 1]);
    }
}
