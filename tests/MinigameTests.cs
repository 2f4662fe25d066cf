// Minigames and the symbol hidden-object book, run through App with each level built as its scene
// would and played with clicks and drags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CompositionTool;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the minigame scenes and the symbol book through App the way a player would. Each level
/// helper registers a builder with OnLevel that fills the scene's lists and zones with positioned
/// sprites, sequences and colliders. Each test then loads that level, advances time with Frames and
/// Seconds, and clicks, drags, types or presses keys. It checks GameState keys, piece positions and
/// the levels requested from Application. StartWithPanel or BookLevel must run first because they
/// start the app and reset GameState, and the level helpers set their prerequisite flags after
/// that. Add creates new children, while Place gives existing elements a position and a box
/// collider so clicks can reach them.
/// </summary>
public class MinigameTests : GameTest
{
    /// <summary>
    /// Creates a named child under parent at local z -1 and adds T to it. For a Sprite it also sets
    /// width and height to size and centres the hot spot, so with the default size 0 a sprite gets
    /// zero width and height. Other components, such as CompositionSequence, only get the position.
    /// </summary>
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
        // The app start and GameState reset must come before any level helper, because those
        // helpers set their flags afterwards and a later reset would wipe them.
        StartApp();
        GameState.Reset();
        return Build<MinigamePanel>("minigame_panel", panel =>
        {
            panel.transform.localPosition = new Vector3(0f, 0f, -5000f);
            // Both buttons sit at x 60, 100 units apart, and Place gives each a 60-unit square
            // collider.
            Place(Field<Button>(panel, "m_btnHelp"), 60f, 1000f, 60f);
            Place(Field<Button>(panel, "m_btnSkip"), 60f, 900f, 60f);
        });
    }

    /// <summary>
    /// Maps a grid row and column to screen coordinates, with columns 150 apart from x 300 and rows
    /// 200 apart going down from y 900. For example, row 0, col 2 gives (600, 900), and row 2, col
    /// 7 gives (1350, 500).
    /// </summary>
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
        // Marks the triangular puzzle as already applied. The step-12 tutorial test removes this
        // key so it can play the apply step itself.
        GameState.Set("01_mg_snake_puzzle_wh_apply_01_triangular_puzzle_m_zoneApllyTriangularPuzzle", true);
        OnLevel("01_mg_snake_puzzle_wh", () => Build<Scene_01_mg_snake_puzzle_wh>("01_mg_snake_puzzle_wh", scene =>
        {
            // m_startPos holds (row, col) pairs as Vector2, one per piece in the same index order
            // as m_puzzle, while each sprite is created on its win cell.
            List<Vector2> start = Field<List<Vector2>>(scene, "m_startPos");
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    // Skips the two ends of the third row, leaving 9 + 9 + 7 = 25 pieces.
                    if (row == 2 && (col == 0 || col == 8))
                    {
                        continue;
                    }
                    Vector2 cell = SnakeCell(row, col);
                    // Each piece is a 100-unit sprite on its win cell and gets a fin sequence at
                    // the same index in m_parts_fin_a.
                    Field<List<Sprite>>(scene, "m_puzzle").Add(Add<Sprite>(scene, "piece", cell.x, cell.y, 100f));
                    Field<List<CompositionSequence>>(scene, "m_parts_fin_a").Add(Add<CompositionSequence>(scene, "fin"));
                    // Every piece starts on its own cell by default, so only the four overrides
                    // below are out of place.
                    start.Add(new Vector2(row, col));
                }
            }
            // Pieces 0 and 2 trade cells (0,0) and (0,2), and pieces 1 and 3 trade (0,1) and
            // (0,3), so two correct swaps finish the board.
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
        // These are the same sprites the builder added, read back from the loaded scene, so their
        // positions show what the scene did.
        List<Sprite> pieces = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzle");
        Assert.Equal(SnakeCell(0, 2), pieces[0].pos);

        // A down piece's glow is turned; an up and a down piece, neither landing on its own cell,
        // stay where they are.
        Click(pieces[3]);
        // Selecting piece 3 shows m_layerGlow, and its z rotation of 180 is checked to one decimal
        // place.
        Assert.Equal(180f, Field<Sprite>(App.screenStack.Top(), "m_layerGlow").transform.eulerAngles.z, 1);
        // Piece 0 at (600, 900) and piece 3 at (450, 900) are still in place after 0.3 seconds.
        Click(pieces[0]);
        Seconds(0.3f);
        Assert.Equal(SnakeCell(0, 2), pieces[0].pos);
        Assert.Equal(SnakeCell(0, 1), pieces[3].pos);

        // Both are up pieces and each lands on its own cell, so this pair does trade: piece 0 goes
        // to (300, 900) and piece 2 to (600, 900).
        Click(pieces[0]);
        Click(pieces[2]);
        Seconds(0.3f);
        Assert.Equal(SnakeCell(0, 0), pieces[0].pos);
        Assert.Equal(SnakeCell(0, 2), pieces[2].pos);
        // With only half the misplaced pieces fixed, the prison has not been requested yet.
        Assert.DoesNotContain("01_prison_wh", Application.requestedLevels);

        // The last misplaced pair completes the board, and after 0.5 seconds the completion key is
        // set and 01_prison_wh is requested.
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

        // A skip right after loading falls inside the cooldown and is ignored, so piece 0 is still
        // on (0,2).
        Click(panel.btnSkip);
        Seconds(0.5f);
        Assert.Equal(SnakeCell(0, 2), pieces[0].pos);

        // After SKIP_COOLDOWN seconds the second skip acts. It puts pieces on their win cells, for
        // example piece 3 on (0,3) at (750, 900), and finishes the level as a win would.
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
        // The choice is already made and the tutorial stands at step 13, the step the apply test
        // reaches.
        GameState.Set("tutorial_choise_done", true);
        Tutorial.currentStep = 13;
        SnakeLevel();
        OnLevel("info_window", () => Build<InfoWindowScreen>("info_window"));
        App.LoadLevel("01_mg_snake_puzzle_wh");
        Frames(2);

        // Help opens info_window on top of the screen stack and moves the tutorial on by one step.
        Click(panel.btnHelp);
        Assert.Equal("info_window", App.screenStack.Top().name);
        Assert.Equal(14, Tutorial.currentStep);

        // Escape moves the tutorial to step 15. At this step the skip acts at once, with no
        // cooldown wait, and moves to step 16 and the prison.
        Key(KeyCode.Escape);
        Assert.Equal(15, Tutorial.currentStep);
        Click(panel.btnSkip);
        Seconds(0.5f);
        Assert.Equal(16, Tutorial.currentStep);
        Assert.Contains("01_prison_wh", Application.requestedLevels);
    }

    [Fact]
    public void SnakePuzzleAppliedAtTutorialStep12LeadsToTheHelpStep()
    {
        StartWithPanel();
        // The ingame and inventory panels are needed because the tool is picked from an inventory
        // slot, which QuestTests.BuildInventory fills.
        Build<IngamePanel>("ingame_panel");
        InventoryPanel inventory = Build<InventoryPanel>("inventory_panel", QuestTests.BuildInventory);
        GameState.Set("tutorial_choise_done", true);
        Tutorial.currentStep = 12;
        SnakeLevel();
        // Undoes SnakeLevel's applied flag so the apply zone still expects the tool.
        GameState.Remove("01_mg_snake_puzzle_wh_apply_01_triangular_puzzle_m_zoneApllyTriangularPuzzle");
        // Three copies of the tool are added, and after the one apply none are left, as the last
        // assert checks.
        for (int i = 0; i < 3; i++)
        {
            Tools.Add("01_triangular_puzzle");
        }
        App.LoadLevel("01_mg_snake_puzzle_wh");
        Frames(2);

        // Picks the first slot holding the tool, then clicks the apply zone, which Place puts at
        // (960, 150) with a 100-unit collider.
        Click(inventory.slots.Find(slot => slot.tool != null && slot.tool.name == "01_triangular_puzzle"));
        Click(Place(Field<ActiveZone>(App.screenStack.Top(), "m_zoneApllyTriangularPuzzle"), 960f, 150f));
        // Applying advances the tutorial from 12 to 13, shows tutorial_step_13 and clears the
        // active tool.
        Assert.Equal(13, Tutorial.currentStep);
        Assert.NotNull(GameObject.Find("tutorial_step_13"));
        Assert.Null(inventory.activeTool);
        Assert.False(Tools.Have("01_triangular_puzzle"));
    }

    /// <summary>Four tiles in a row, each on another's slot; the puzzle piece was applied before.</summary>
    private void DwarfLevel()
    {
        // As in SnakeLevel, the applied flag lets the board be played at once.
        GameState.Set("31_mg_dwarf_puzzle_sw_apply_29_puzzle_m_zoneApplyPuzzle", true);
        OnLevel("31_mg_dwarf_puzzle_sw", () => Build<Scene_31_mg_dwarf_puzzle_sw>("31_mg_dwarf_puzzle_sw", scene =>
        {
            for (int i = 0; i < 4; i++)
            {
                // Both picture sets share the four slots, 300 apart from x 400 (400, 700, 1000,
                // 1300), and each slot has one light sequence.
                Field<List<Sprite>>(scene, "m_puzzlePicture1").Add(Add<Sprite>(scene, "picture1", 400f + 300f * i, 500f, 180f));
                Field<List<Sprite>>(scene, "m_puzzlePicture2").Add(Add<Sprite>(scene, "picture2", 400f + 300f * i, 500f, 180f));
                Field<List<CompositionSequence>>(scene, "m_animationLight").Add(Add<CompositionSequence>(scene, "light"));
            }
            // Gives each tile's start slot: tile 0 on slot 1 (x 700), tile 1 on slot 0, tile 2 on
            // slot 3 and tile 3 on slot 2.
            Field<List<int>>(scene, "m_startPos").AddRange(new[] { 1, 0, 3, 2 });
        }));
    }

    /// <summary>
    /// Clicks two tiles in order, then waits 0.7 seconds before the next move. The tiles trade
    /// slots, as the tests' position checks show.
    /// </summary>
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

        // Tiles 0 and 2 trade here even though neither reaches its own slot: tile 0 goes from 700
        // to 1300.
        Swap(tiles, 0, 2);
        Assert.Equal(new Vector2(1300f, 500f), (Vector2)tiles[0].transform.position);
        // After the second miss the flag still reads true, which is also the value Get falls back
        // to here.
        Swap(tiles, 0, 2);
        Assert.True((bool)GameState.Get("31_mg_is_first_picture_now", true));
        // The third miss switches the flag to the second picture.
        Swap(tiles, 0, 2);
        Assert.False((bool)GameState.Get("31_mg_is_first_picture_now", true));

        // After three 0–2 swaps, tile 0 is on slot 3 and tile 2 on slot 1. Swap 0–1 puts tile 0 on
        // slot 0, 1–2 puts tile 1 on slot 1, and 2–3 puts tiles 2 and 3 on slots 2 and 3.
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

        // Zeroing the static cooldown and letting one frame pass makes the skip act right away.
        MinigamePanel.skipCooldown = 0f;
        Frames();
        Click(panel.btnSkip);
        Seconds(1f);
        // Every tile ends on its own slot: tile 0 at 400 and tile 3 at 1300.
        Assert.Equal(new Vector2(400f, 500f), (Vector2)tiles[0].transform.position);
        Assert.Equal(new Vector2(1300f, 500f), (Vector2)tiles[3].transform.position);
        Assert.Contains("31_crystal_coffin_sw", Application.requestedLevels);
    }

    [Fact]
    public void DwarfTilesAreWhereTheyWereLeftOnTheNextVisit()
    {
        StartWithPanel();
        DwarfLevel();
        App.LoadLevel("31_mg_dwarf_puzzle_sw");
        Frames(2);
        List<Sprite> tiles = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzlePicture1");
        Swap(tiles, 0, 2);
        Swap(tiles, 1, 3);
        // From start slots 1, 0, 3, 2, the swaps 0–2 and 1–3 leave tiles 0 to 3 at x 1300, 1000,
        // 700 and 400.
        Assert.Equal(new[] { 1300f, 1000f, 700f, 400f }, tiles.Select(tile => tile.transform.position.x));

        // After leaving through the return portal and loading again, the scene shows the layout as
        // it was left, not the start slots.
        Click(Place(((MinigameScene)App.screenStack.Top()).m_returnPortal, 960f, 60f));
        App.LoadLevel("31_mg_dwarf_puzzle_sw");
        Frames(2);
        tiles = Field<List<Sprite>>(App.screenStack.Top(), "m_puzzlePicture1");
        Assert.Equal(new[] { 1300f, 1000f, 700f, 400f }, tiles.Select(tile => tile.transform.position.x));
    }

    /// <summary>
    /// Centre shared by the cell circles and the start circles of every figure.
    /// </summary>
    private static readonly Vector2 s_webCentre = new Vector2(746f, 511f);

    /// <summary>
    /// Returns point i of count points spaced evenly at the given radius, with the angle growing
    /// from 0 at i = 0. With 7 points, i = 0 is (1046, 511) on the 300 circle and (896, 511) on the
    /// 150 circle.
    /// </summary>
    private static Vector2 OnCircle(float radius, int i, int count)
    {
        float angle = 2f * Mathf.PI * i / count;
        return s_webCentre + radius * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    /// <summary>
    /// The three figures (crown 7, star 10, butterfly 15 spiders): cells on a wide circle behind the
    /// webs, spiders in front starting on a narrow one. The spiderweb was applied before.
    /// </summary>
    private void SpiderwebLevel()
    {
        GameState.Set("04_mg_spiderweb_wh_apply_06_spiderweb_m_zoneApplySpiderweb", true);
        OnLevel("04_mg_spiderweb_wh", () => Build<Scene_04_mg_spiderweb_wh>("04_mg_spiderweb_wh", scene =>
        {
            // The template spider is 40 units and the template web 100 by 4. That 100 is why the
            // test reads a web's length as localScale.x times 100.
            Field<Sprite>(scene, "m_layerDefaultSpider").width = Field<Sprite>(scene, "m_layerDefaultSpider").height = 40f;
            Field<Sprite>(scene, "m_layerDefaultSpider").HotSpotToCenter();
            Field<Sprite>(scene, "m_layerDefaultSpiderweb").width = 100f;
            Field<Sprite>(scene, "m_layerDefaultSpiderweb").height = 4f;
            Field<Sprite>(scene, "m_layerDefaultSpiderweb").HotSpotToCenter();
            // The zone container sits deepest at z 50, and the web container at z 30.
            Field<GameObject>(scene, "m_containerSpiderweb").transform.localPosition = new Vector3(0f, 0f, 30f);
            Field<GameObject>(scene, "m_containerZone").transform.localPosition = new Vector3(0f, 0f, 50f);
            string[] figures = { "Crown", "Star", "Butterfly" };
            int[] counts = { 7, 10, 15 };
            for (int f = 0; f < 3; f++)
            {
                // Each figure adds one sequence to each of the four lists, so index f in them
                // matches figure f.
                foreach (string list in new[] { "m_animationLockIdle", "m_animationLockOpen", "m_animationResolve", "m_animationSign" })
                {
                    Field<List<CompositionSequence>>(scene, list).Add(Add<CompositionSequence>(scene, list));
                }
                for (int i = 0; i < counts[f]; i++)
                {
                    // A figure's cells lie on the 300 circle and its spider starts on the 150
                    // circle at the same angles, so spider i belongs on cell i.
                    Vector2 cell = OnCircle(300f, i, counts[f]);
                    Field<List<CompositionSequence>>(scene, "m_animSpider" + figures[f]).Add(Add<CompositionSequence>(scene, "spider", cell.x, cell.y));
                    Field<List<Vector2>>(scene, "m_startPos" + figures[f]).Add(OnCircle(150f, i, counts[f]));
                }
            }
        }));
    }

    /// <summary>
    /// Presses at from, passes the midpoint, then releases at to, so the drag moves through an
    /// intermediate point before dropping.
    /// </summary>
    private static void Drag(Vector2 from, Vector2 to)
    {
        MouseAt(from);
        Press();
        MouseAt((from + to) / 2f);
        MouseAt(to);
        Release();
    }

    [Fact]
    public void SpidersDraggedOntoCellsPullTheirWebsAndTheThreeFiguresOpenTheDoor()
    {
        StartWithPanel();
        SpiderwebLevel();
        App.LoadLevel("04_mg_spiderweb_wh");
        Frames(2);
        // m_items holds the spiders, and spiders 0 and 1 share their first web.
        List<SItem> spiders = Field<List<SItem>>(App.screenStack.Top(), "m_items");
        Spring web = spiders[0].closeinWebs[0];
        Assert.Same(web, spiders[1].closeinWebs[0]);

        int[] counts = { 7, 10, 15 };
        for (int f = 0; f < 3; f++)
        {
            if (f == 1)
            {
                // A spider dropped on a cell while the figure still moves in, before its webs are
                // attached, leaves the figure to be solved as usual.
                Click(spiders[0].transform.position);
            }
            // Each figure gets 1.2 seconds to move in before its spiders are dragged.
            Seconds(1.2f);
            for (int i = 0; i < counts[f]; i++)
            {
                Drag(OnCircle(150f, i, counts[f]), OnCircle(300f, i, counts[f]));
                // After the first drop, spider 0 holds its cell. The shared web turns red and its
                // length equals the distance from cell 0 to spider 1's start.
                if (f == 0 && i == 0)
                {
                    Assert.Same(spiders[0], spiders[0].occupiedCell.currentItem);
                    Assert.Equal(Color.red, web.selfSprite.color);
                    Assert.Equal(Vector2.Distance(OnCircle(300f, 0, 7), OnCircle(150f, 1, 7)), web.transform.localScale.x * 100f, 2);
                }
                // Once spider 1 is also on its cell, the web turns white and spans cell 0 to cell
                // 1.
                if (f == 0 && i == 1)
                {
                    Assert.Equal(Color.white, web.selfSprite.color);
                    Assert.Equal(Vector2.Distance(OnCircle(300f, 0, 7), OnCircle(300f, 1, 7)), web.transform.localScale.x * 100f, 2);
                }
            }
            Frames(2);
            // current_step reads 1, then 2, then stays at 2 after the third figure.
            Assert.Equal(f < 2 ? f + 1f : 2f, GameState.Get("04_mg_spiderweb_wh_current_step"));
        }
        Assert.True(GameState.Has("04_mg_spiderweb_wh_complete"));
        Assert.Contains("04_first_floor_wh", Application.requestedLevels);
    }

    [Fact]
    public void SpiderwebSkipOpensTheLocksAndReturnsToTheFloor()
    {
        MinigamePanel panel = StartWithPanel();
        SpiderwebLevel();
        App.LoadLevel("04_mg_spiderweb_wh");
        Frames(2);

        MinigamePanel.skipCooldown = 0f;
        Frames();
        Click(panel.btnSkip);
        // The skip sets the complete key at once, but the floor is requested only once 2.2 seconds
        // have passed.
        Assert.True(GameState.Has("04_mg_spiderweb_wh_complete"));
        Assert.DoesNotContain("04_first_floor_wh", Application.requestedLevels);
        Seconds(2.2f);
        Assert.Contains("04_first_floor_wh", Application.requestedLevels);
    }

    private static T Place<T>(T element, float x, float y, float size = 100f) where T : Component
    {
        // Moves the element to (x, y), one unit lower in z than it was, and adds a square box
        // collider of side size and zero depth so clicks can hit it.
        element.transform.localPosition = new Vector3(x, y, element.transform.localPosition.z - 1f);
        element.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 0f);
        return element;
    }

    /// <summary>
    /// The panels the book needs, and the book: two stones of two halves each on the closed book,
    /// the drop zone for them, the witch portrait of page 1, the page buttons and the pink frog.
    /// </summary>
    private List<MouseResponder> BookLevel()
    {
        // Like StartWithPanel, this starts the app and resets GameState before the tests set their
        // flags.
        StartApp();
        GameState.Reset();
        Build<IngamePanel>("ingame_panel");
        List<MouseResponder> slots = Build<SymbolHOPanel>("symbol_ho_panel", panel =>
        {
            for (int i = 0; i < 2; i++)
            {
                // Two slot zones, 200 apart from x 200, receive found stones. Their list is
                // returned so tests can drag from them.
                Field<List<MouseResponder>>(panel, "m_slots").Add(Place(Add<ActiveZone>(panel, "slot"), 200f + 200f * i, 100f));
            }
            panel.transform.localPosition = new Vector3(0f, 0f, -5000f);
        }).slots;
        OnLevel("06_book_wh", () => Build<Scene_06_book_wh>("06_book_wh", book =>
        {
            for (int i = 0; i < 4; i++)
            {
                // Four stone sprites, 150 apart from x 300, with one gem insert sequence per whole
                // stone below.
                Field<List<Sprite>>(book, "m_layerStone").Add(Add<Sprite>(book, "stone", 300f + 150f * i, 400f, 60f));
            }
            for (int i = 0; i < 2; i++)
            {
                Field<List<CompositionSequence>>(book, "m_animationGemInsert").Add(Add<CompositionSequence>(book, "gem"));
            }
            Add<ActiveZone>(book, "portal_back");
            Place(Field<ActiveZone>(book, "m_zoneDragStone"), 1000f, 600f, 200f);
            Place(Field<ActiveZone>(book, "m_zoneTakeWitchPortrait"), 1400f, 800f);
            Place(Field<ActiveZone>(book, "m_zonePushFrogPink"), 1600f, 300f);
            Place(Field<ActiveZone>(book, "m_zoneTakePrincessPortraitLeft"), 1300f, 300f);
            Place(Field<Button>(book, "m_buttonLeft"), 100f, 540f);
            Place(Field<Button>(book, "m_buttonRight"), 1800f, 540f);
        }));
        return slots;
    }

    [Fact]
    public void BookStonesAreFoundAndPlacedThenTheBookOpensAndItsPagesTurn()
    {
        List<MouseResponder> slots = BookLevel();
        App.LoadLevel("06_book_wh");
        Frames(2);
        Scene_06_book_wh book = (Scene_06_book_wh)App.screenStack.Top();
        // The copy keeps the four stones at fixed indices, whatever the scene does to its own
        // list.
        List<Sprite> stones = new List<Sprite>(Field<List<Sprite>>(book, "m_layerStone"));
        ActiveZone dropZone = Field<ActiveZone>(book, "m_zoneDragStone");

        // After these clicks and 0.6 seconds, stones 0 and 1 fill slot 0 as one whole stone, and
        // stone 2 waits alone in slot 1.
        Click(stones[0]);
        Click(stones[1]);
        Click(stones[2]);
        Seconds(0.6f);
        Assert.Equal((Vector2)slots[0].transform.position, (Vector2)stones[1].transform.position);

        // Half a stone does not fit.
        Drag(slots[1].transform.position, dropZone.transform.position);
        // The not-done tip is shown, and stone 2 stays in slot 1.
        Assert.Equal(Localization.GetString("06_stone_not_done", "tips"), Field<TextMesh>(IngamePanel.instance, "m_tip").text);
        Assert.Equal((Vector2)slots[1].transform.position, (Vector2)stones[2].transform.position);

        // The whole stone in slot 0 sets 06_book_done_stone_0, and stone 3 then completes the
        // second stone in slot 1.
        Drag(slots[0].transform.position, dropZone.transform.position);
        Assert.True(GameState.Has("06_book_done_stone_0"));
        Click(stones[3]);
        Seconds(0.6f);
        Drag(slots[1].transform.position, dropZone.transform.position);
        Frames(2);
        Assert.True(GameState.Has("06_book_wh_complete"));

        // Four seconds after completion the book counts as opened, and the witch portrait can be
        // taken.
        Seconds(4f);
        Assert.True(GameState.Has("06_book_opened"));
        Click(Field<ActiveZone>(book, "m_zoneTakeWitchPortrait"));
        Assert.True(Tools.Have("06_portrait_witch"));

        // Two right clicks from page 1 reach page 3, and one left click returns to page 2, with
        // the page stored as a float.
        Click(Field<Button>(book, "m_buttonRight"));
        Click(Field<Button>(book, "m_buttonRight"));
        Assert.Equal(3f, GameState.Get("06_book_current_page"));
        Click(Field<Button>(book, "m_buttonLeft"));
        Assert.Equal(2f, GameState.Get("06_book_current_page"));

        // On reload the book stays open and the left page button is visible.
        App.LoadLevel("06_book_wh");
        Frames(2);
        book = (Scene_06_book_wh)App.screenStack.Top();
        Assert.True(Field<Sprite>(book, "m_layerBookOpen").visible);
        Assert.True(Field<Button>(book, "m_buttonLeft").visible);
    }

    [Fact]
    public void HintInTheBookPointsFirstAtItsStandingMiniQuestWithItsTip()
    {
        BookLevel();
        // A standing mini-quest flag is set before loading, so the hint goes to it first.
        GameState.Set("06_mq_need_drag_stone", true);
        App.LoadLevel("06_book_wh");
        Frames(2);
        // The hint button gets a position and collider so it can be clicked. The marker then lands
        // on the drop zone, with that quest's tip.
        Click(Place(IngamePanel.instance.btnHint, 60f, 60f));
        ActiveZone dropZone = Field<ActiveZone>(App.screenStack.Top(), "m_zoneDragStone");
        Assert.Equal((Vector2)dropZone.transform.position, (Vector2)Field<Sprite>(IngamePanel.instance, "m_hintMarker").transform.position);
        Assert.Equal(Localization.GetString("06_mq_need_drag_stone", "tips"), Field<TextMesh>(IngamePanel.instance, "m_tip").text);
    }

    [Fact]
    public void BookPinkFrogOpensTheCasketGivesThePortraitAndLeaves()
    {
        BookLevel();
        GameState.Set("03_frog_pink_getout", true);
        ToolFoundLevel();
        App.LoadLevel("06_book_wh");
        Frames(2);
        Scene_06_book_wh book = (Scene_06_book_wh)App.screenStack.Top();
        Animator frog = Field<Animator>(book, "m_animatorFrog");
        // While the frog sits in the book, the right page button is hidden.
        Assert.False(Field<Button>(book, "m_buttonRight").visible);

        // Pushing the frog sets the casket parameter to 1, and after 3.5 seconds the left princess
        // portrait can be taken.
        Click(Field<ActiveZone>(book, "m_zonePushFrogPink"));
        Assert.Equal(1f, frog.GetFloat("casket"));
        Seconds(3.5f);
        Click(Field<ActiveZone>(book, "m_zoneTakePrincessPortraitLeft"));
        Assert.True(Tools.Have("06_portrait_sb"));
        // Closing the tool-found screen sets exit to 1. Two seconds later the Animator is
        // destroyed, which Unity's == null reports.
        CloseToolFound();
        Assert.Equal(1f, frog.GetFloat("exit"));
        Seconds(2f);
        Assert.True(frog == null);
    }

    [Fact]
    public void BookWonAtTheConsoleOpensOnTheNextVisitWithThePageButtonsHiddenWhileTheFrogSits()
    {
        BookLevel();
        GameState.Set("03_frog_pink_getout", true);
        App.LoadLevel("06_book_wh");
        Frames(2);
        // BackQuote opens the console for the typed win, and the four seconds let the book finish
        // opening before the reload.
        Key(KeyCode.BackQuote);
        Player.TypeLine("win");
        Seconds(4f);

        App.LoadLevel("06_book_wh");
        Frames(2);
        Scene_06_book_wh book = (Scene_06_book_wh)App.screenStack.Top();
        Assert.True(Field<Sprite>(book, "m_layerBookOpen").visible);
        // The closed layer is gone and all four stones are hidden. The right button stays hidden
        // because the frog still sits.
        Assert.True(Field<Sprite>(book, "m_layerBookClose") == null);
        Assert.Equal(new[] { false, false, false, false }, book.GetComponentsInChildren<Sprite>().Where(s => s.name == "stone").Select(s => s.visible));
        Assert.False(Field<Button>(book, "m_buttonRight").visible);
    }

    [Fact]
    public void ConsoleWinCompletesTheBookAndAMinigame()
    {
        BookLevel();
        // A minigame panel is built so the dwarf scene can load. No second BackQuote comes before
        // the second win command.
        Build<MinigamePanel>("minigame_panel");
        DwarfLevel();
        App.LoadLevel("06_book_wh");
        Frames(2);
        Key(KeyCode.BackQuote);

        Player.TypeLine("win");
        Frames();
        Assert.True(GameState.Has("06_book_wh_complete"));
        Seconds(4f);
        Assert.True(GameState.Has("06_book_opened"));

        App.LoadLevel("31_mg_dwarf_puzzle_sw");
        Frames(2);
        Player.TypeLine("win");
        Frames();
        Assert.True(GameState.Has("31_mg_dwarf_puzzle_sw_complete"));
        Assert.Contains("31_crystal_coffin_sw", Application.requestedLevels);
    }

    [Fact]
    public void MinigameReturnPortalLeadsBackWithoutSolving()
    {
        StartWithPanel();
        DwarfLevel();
        App.LoadLevel("31_mg_dwarf_puzzle_sw");
        Frames(2);

        // The return portal requests the coffin scene but leaves the complete key unset.
        Click(Place(((MinigameScene)App.screenStack.Top()).m_returnPortal, 960f, 60f));
        Assert.Contains("31_crystal_coffin_sw", Application.requestedLevels);
        Assert.False(GameState.Has("31_mg_dwarf_puzzle_sw_complete"));
    }
}
