// Minigames and the symbol hidden-object book, run through App with each level built as its scene
// would and played with clicks and drags.
using System;
using System.Collections.Generic;
using System.Reflection;
using CompositionTool;
using UnityEngine;
using Xunit;

public class MinigameTests : GameTest
{
    private static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return (T)field.GetValue(owner);
            }
        }
        throw new ArgumentException(name);
    }

    private static T Add<T>(Component parent, string name, float x = 0f, float y = 0f, float size = 0f) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y, -1f);
        T component = child.AddComponent<T>();
        Sprite sprite = component as Sprite;
        if (sprite != null)
        {
            sprite.width = sprite.height = size;
            sprite.HotSpotToCenter();
        }
        return component;
    }

    /// <summary>The minigame panel, its help and skip buttons on the left in front of the scenes.</summary>
    private MinigamePanel StartWithPanel()
    {
        StartApp();
        GameState.Reset();
        return Build<MinigamePanel>("minigame_panel", panel =>
        {
            Field<Button>(panel, "m_btnHelp").transform.localPosition = new Vector3(60f, 1000f, -5000f);
            Field<Button>(panel, "m_btnSkip").transform.localPosition = new Vector3(60f, 900f, -5000f);
            Field<Button>(panel, "m_btnHelp").width = Field<Button>(panel, "m_btnHelp").height = 60f;
            Field<Button>(panel, "m_btnSkip").width = Field<Button>(panel, "m_btnSkip").height = 60f;
        });
    }

    private static Vector2 SnakeCell(int row, int col)
    {
        return new Vector2(300f + 150f * col, 900f - 200f * row);
    }

    /// <summary>
    /// The 25 triangles on their win cells (rows of 9, the bottom row without its ends); pieces 0/2
    /// (up) and 1/3 (down) start on each other's cells. The puzzle tool was applied before.
    /// </summary>
    private void SnakeLevel()
    {
        GameState.Set("01_mg_snake_puzzle_wh_apply_01_triangular_puzzle_m_zoneApllyTriangularPuzzle", true);
        OnLevel("01_mg_snake_puzzle_wh", () => Build<Scene_01_mg_snake_puzzle_wh>("01_mg_snake_puzzle_wh", scene =>
        {
            List<Vector2> start = Field<List<Vector2>>(scene, "m_startPos");
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    if (row == 2 && (col == 0 || col == 8))
                    {
                        continue;
                    }
                    Vector2 cell = SnakeCell(row, col);
                    Field<List<Sprite>>(scene, "m_puzzle").Add(Add<Sprite>(scene, "piece", cell.x, cell.y, 100f));
                    Field<List<CompositionSequence>>(scene, "m_parts_fin_a").Add(Add<CompositionSequence>(scene, "fin"));
                    start.Add(new Vector2(row, col));
                }
            }
            start[0] = new Vector2(0, 2);
            start[2] = new Vector2(0, 0);
            start[1] = new Vector2(0, 3);
            start[3] = new Vector2(0, 1);
        }));
    }

    [Fact]
    public void SnakePiecesSwapByTheRulesAndTheSolvedLayoutReturnsToThePrison()
    {
        StartWithPanel();
        SnakeLevel();
        App.LoadLevel("01_mg_snake_puzzle_wh");
        Frames(2);
        List<Sprite> pieces = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzle");
        Assert.Equal(SnakeCell(0, 2), pieces[0].pos);

        // An up and a down piece, neither landing on its own cell, stay where they are.
        Click(pieces[0]);
        Click(pieces[3]);
        Seconds(0.3f);
        Assert.Equal(SnakeCell(0, 2), pieces[0].pos);
        Assert.Equal(SnakeCell(0, 1), pieces[3].pos);

        Click(pieces[0]);
        Click(pieces[2]);
        Seconds(0.3f);
        Assert.Equal(SnakeCell(0, 0), pieces[0].pos);
        Assert.Equal(SnakeCell(0, 2), pieces[2].pos);
        Assert.DoesNotContain("01_prison_wh", Application.requestedLevels);

        Click(pieces[3]);
        Click(pieces[1]);
        Seconds(0.5f);
        Assert.True(GameState.Has("01_mg_snake_puzzle_wh_complete"));
        Assert.Contains("01_prison_wh", Application.requestedLevels);
    }

    [Fact]
    public void SnakeSkipWaitsForItsCooldownThenSolvesThePuzzle()
    {
        MinigamePanel panel = StartWithPanel();
        SnakeLevel();
        App.LoadLevel("01_mg_snake_puzzle_wh");
        Frames(2);
        List<Sprite> pieces = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzle");

        Click(panel.btnSkip);
        Seconds(0.5f);
        Assert.Equal(SnakeCell(0, 2), pieces[0].pos);

        Seconds(MinigameScene.SKIP_COOLDOWN);
        Click(panel.btnSkip);
        Seconds(0.5f);
        Assert.Equal(SnakeCell(0, 0), pieces[0].pos);
        Assert.Equal(SnakeCell(0, 3), pieces[3].pos);
        Assert.True(GameState.Has("01_mg_snake_puzzle_wh_complete"));
        Assert.Contains("01_prison_wh", Application.requestedLevels);
    }

    [Fact]
    public void SnakeTutorialLeadsToTheHelpAndThenToTheSkip()
    {
        MinigamePanel panel = StartWithPanel();
        GameState.Set("tutorial_choise_done", true);
        Tutorial.currentStep = 13;
        SnakeLevel();
        OnLevel("info_window", () => Build<InfoWindowScreen>("info_window"));
        App.LoadLevel("01_mg_snake_puzzle_wh");
        Frames(2);

        Click(panel.btnHelp);
        Assert.Equal("info_window", App.screenStack.Top().name);
        Assert.Equal(14, Tutorial.currentStep);

        Key(KeyCode.Escape);
        Assert.Equal(15, Tutorial.currentStep);
        Click(panel.btnSkip);
        Seconds(0.5f);
        Assert.Equal(16, Tutorial.currentStep);
        Assert.Contains("01_prison_wh", Application.requestedLevels);
    }

    /// <summary>Four tiles in a row, each on another's slot; the puzzle piece was applied before.</summary>
    private void DwarfLevel()
    {
        GameState.Set("31_mg_dwarf_puzzle_sw_apply_29_puzzle_m_zoneApplyPuzzle", true);
        OnLevel("31_mg_dwarf_puzzle_sw", () => Build<Scene_31_mg_dwarf_puzzle_sw>("31_mg_dwarf_puzzle_sw", scene =>
        {
            for (int i = 0; i < 4; i++)
            {
                Field<List<Sprite>>(scene, "m_puzzlePicture1").Add(Add<Sprite>(scene, "picture1", 400f + 300f * i, 500f, 180f));
                Field<List<Sprite>>(scene, "m_puzzlePicture2").Add(Add<Sprite>(scene, "picture2", 400f + 300f * i, 500f, 180f));
                Field<List<CompositionSequence>>(scene, "m_animationLight").Add(Add<CompositionSequence>(scene, "light"));
            }
            Field<List<int>>(scene, "m_startPos").AddRange(new[] { 1, 0, 3, 2 });
        }));
    }

    private static void Swap(List<Sprite> tiles, int first, int second)
    {
        Click(tiles[first]);
        Click(tiles[second]);
        Seconds(0.7f);
    }

    [Fact]
    public void DwarfTilesSwapEveryThirdMissFlipsThePictureAndTheSolvedBoardReturnsToTheCoffin()
    {
        StartWithPanel();
        DwarfLevel();
        App.LoadLevel("31_mg_dwarf_puzzle_sw");
        Frames(2);
        List<Sprite> tiles = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzlePicture1");
        Assert.Equal(new Vector2(700f, 500f), (Vector2)tiles[0].transform.position);

        Swap(tiles, 0, 2);
        Assert.Equal(new Vector2(1300f, 500f), (Vector2)tiles[0].transform.position);
        Swap(tiles, 0, 2);
        Assert.True((bool)GameState.Get("31_mg_is_first_picture_now", true));
        Swap(tiles, 0, 2);
        Assert.False((bool)GameState.Get("31_mg_is_first_picture_now", true));

        Swap(tiles, 0, 1);
        Swap(tiles, 1, 2);
        Assert.DoesNotContain("31_crystal_coffin_sw", Application.requestedLevels);
        Swap(tiles, 2, 3);
        Assert.True(GameState.Has("31_mg_dwarf_puzzle_sw_complete"));
        Assert.Contains("31_crystal_coffin_sw", Application.requestedLevels);
    }

    [Fact]
    public void DwarfSkipPutsEveryTileOnItsSlot()
    {
        MinigamePanel panel = StartWithPanel();
        DwarfLevel();
        App.LoadLevel("31_mg_dwarf_puzzle_sw");
        Frames(2);
        List<Sprite> tiles = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzlePicture1");

        MinigamePanel.skipCooldown = 0f;
        Frames();
        Click(panel.btnSkip);
        Seconds(1f);
        Assert.Equal(new Vector2(400f, 500f), (Vector2)tiles[0].transform.position);
        Assert.Equal(new Vector2(1300f, 500f), (Vector2)tiles[3].transform.position);
        Assert.Contains("31_crystal_coffin_sw", Application.requestedLevels);
    }
}
