// First floors, kitchen, their zooms and the diary, played as a player would: each level is built
// when the game asks for it, and clicks reach it through App's own mouse code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using CompositionTool;
using Xunit;

public class FloorsTests : GameTest
{
    public override void Dispose() { System.IO.File.WriteAllLines("/tmp/floorslog.txt", m_log); base.Dispose(); }
    private IngamePanel m_ingame;
    private InventoryPanel m_inventory;

    /// <summary>A new game in the room, with the panels, the diary and the achievement screen.</summary>
    private T StartGame<T>(string level, Action<T> fill = null) where T : Screen
    {
        OnLevel("ingame_panel", () => m_ingame = Build<IngamePanel>("ingame_panel", panel =>
        {
            panel.transform.localPosition = new Vector3(0, 0, -8000);
            Place(Get<Component>(panel, "m_btnDiary"), new Vector2(100, 60), 80);
        }));
        OnLevel("inventory_panel", () => m_inventory = Build<InventoryPanel>("inventory_panel", BuildInventory));
        OnLevel("inventory_panel_small", () => m_inventory = Build<InventoryPanel>("inventory_panel_small", BuildInventory));
        OnLevel("diary_screen", () => Build<DiaryScreen>("diary_screen", BuildDiary));
        OnLevel("achievement_screen", () => Build<AchievementScreen>("achievement_screen", screen =>
        {
            screen.transform.localPosition = new Vector3(0, 0, -7000);
            for (int i = 0; i < 3; i++)
            {
                screen.m_frogs.Add(new GameObject("frog" + i).AddComponent<Sprite>());
                screen.m_frogs[i].transform.parent = screen.transform;
            }
            Place(screen.m_fade, new Vector2(960, 540), 2000);
        }));
        T built = null;
        OnLevel(level, () => built = Build<T>(level, room => { Room(room); if (fill != null) fill(room); }));

        StartApp();
        Application.RegisterLogCallback((c, st, t) => { if (t == LogType.Exception) m_log.Add(st); });
        Profiles.AddProfile("player", true);
        App.StartPlaying(level);
        Frames(2);
        return built;
    }

    private static void BuildInventory(InventoryPanel panel)
    {
        foreach (string field in new[] { "m_buttonScrollLeft", "m_buttonScrollRight", "m_btnInventoryLocked", "m_btnInventoryUnlocked" })
        {
            GameObject container = new GameObject(field + "_container");
            container.AddComponent<GameContainer>().transform.parent = panel.transform;
            Get<Button>(panel, field).transform.parent = container.transform;
        }
        for (int i = 3; i <= 10; i++)
        {
            GameObject slotObject = new GameObject(i < 10 ? "item_slot" + i : "item_slot_ex");
            slotObject.transform.parent = panel.transform;
            InventorySlot slot = slotObject.AddComponent<InventorySlot>();
            FillFields(slot, slotObject.transform);
            slot.title.font = new Font("title");
            slot.title.renderer.material = slot.title.font.material;
            Place(slot, new Vector2(420 + 180 * (i - 3), 1000), 120);
            slot.z = -50;
        }
    }

    /// <summary>The arrows, close and tab buttons in a row; each tab button sits on its tab sprite.</summary>
    private static void BuildDiary(DiaryScreen diary)
    {
        string[] buttons = { "m_buttonLeft", "m_buttonRight", "m_buttonClose", "m_buttonTabAchievement", "m_buttonTabDiary" };
        for (int i = 0; i < buttons.Length; i++)
        {
            Button button = Get<Button>(diary, buttons[i]);
            if (i > 2)
            {
                Sprite tab = new GameObject(buttons[i] + "_tab").AddComponent<Sprite>();
                tab.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprite"));
                tab.transform.parent = diary.transform;
                button.transform.parent = tab.transform;
            }
            Place(button, new Vector2(300 + 300 * i, 540), 100);
        }
        Get<List<CompositionSequence>>(diary, "m_animCaterpillar").Add(new GameObject("caterpillar").AddComponent<CompositionSequence>());
        Place(Get<Component>(diary, "m_fade"), new Vector2(960, 800), 100);
    }

    /// <summary>The room's zones in a grid; "portal_back" is a zone the room finds by name.</summary>
    private static void Room(Component room)
    {
        new GameObject("portal_back").AddComponent<ActiveZone>().transform.parent = room.transform;
        int i = 0;
        foreach (Transform child in room.transform)
        {
            if (child.GetComponent<ActiveZone>() != null)
            {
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
        picture.width = 3840;
        picture.height = 1080;
    }

    private static void Place(Component element, Vector2 pos, float size)
    {
        element.transform.localPosition = new Vector3(pos.x, pos.y, element.transform.localPosition.z);
        if (element.GetComponent<Collider>() == null)
        {
            element.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
        }
    }

    private static T Get<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                object value = field.GetValue(owner);
                return value is Component && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)((Component)value).GetComponent(typeof(T)) : (T)value;
            }
        }
        throw new ArgumentException(name);
    }

    private static ActiveZone Zone(Component owner, string name)
    {
        return Get<ActiveZone>(owner, name);
    }

    private string Tip()
    {
        return Get<TextMesh>(m_ingame, "m_tip").text;
    }

    private static string Tip(string key)
    {
        return Localization.GetString(key, "tips");
    }

    private static T Top<T>() where T : Screen
    {
        return App.screenStack.Top() as T;
    }

    private static bool Shown(GameElement element)
    {
        return element != null && element.visible && (element.collider == null || element.collider.enabled);
    }

    private void Use(string toolName, Component zone)
    {
        Tools.Add(toolName);
        InventoryPanel.Reload(true);
        Frames();
        Click(m_inventory.slots.Find(slot => slot.tool != null && slot.tool.name == toolName));
        Click(zone);
    }

    [Fact]
    public void DiaryBrowsesPagesAndPapersRunsItsStepAndCloses()
    {
        Scene_104_first_floor_wh room = StartGame<Scene_104_first_floor_wh>("104_first_floor_wh");
        Profiles.current.journal.AddPage("page_1");
        Click(new Vector2(960, 540));
        Frames(2);
        GameState.Set("tutorial_choise_done", true);
        Tutorial.instance.RevertStep(8);
        GameState.Set("STANDART_GAME_HAS_COMPLETE", true);

        Click(m_ingame.btnDiary);
        Frames(2);
        DiaryScreen diary = Top<DiaryScreen>();
        Assert.NotNull(diary);
        Assert.Contains("Cannot load prefab page_24", m_log);
        Button left = Get<Button>(diary, "m_buttonLeft");
        Button right = Get<Button>(diary, "m_buttonRight");
        Assert.True(Shown(left));
        Assert.False(Shown(right));

        Click(Get<Button>(diary, "m_buttonClose"));
        Assert.Same(diary, Top<DiaryScreen>());
        Click(Get<ColorPlane>(diary, "m_fade"));
        Assert.Equal(9, Tutorial.currentStep);

        Click(left);
        Assert.Contains("Cannot load prefab page_1", m_log);
        Assert.False(Shown(left));
        Assert.True(Shown(right));

        Click(Get<Button>(diary, "m_buttonTabAchievement"));
        Assert.False(GameCenter.instance.authenticated);
        Assert.Null(GameCenter.instance.authenticateFinish);
        Assert.Contains("Cannot load prefab achievement/paper_frog_3", m_log);
        Click(left);
        Assert.Contains("Cannot load prefab achievement/paper_frog_2", m_log);

        Key(KeyCode.Escape);
        Frames(2);
        Assert.Same(room, App.screenStack.Top());
    }
}
