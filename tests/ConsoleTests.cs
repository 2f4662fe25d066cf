// The console's commands, typed as examples/Player types them, and App's lifecycle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the in-game console by typing lines the way the Player does, then checks the log lines
/// each command writes and the game or app state it changes. Run takes the log length before typing
/// and after stepping frames, and returns only the lines in between, so each assertion sees just
/// that command's output. Open starts the app and types a back quote, which toggles the console
/// visible so later lines are run as commands. The remaining tests call the Engine hooks for focus,
/// pause and quit directly, and check the play-time timer, the F11 screenshot and URL opening.
/// </summary>
public class ConsoleTests : GameTest
{
    /// <summary>Types the line as the Player does and answers the log lines of that frame.</summary>
    private List<string> Run(string line)
    {
        // Index where this command's output will begin; every earlier log line stays out of the
        // result.
        int count = m_log.Count;
        Player.TypeLine(line);
        // Steps the engine so the console consumes the typed line and logs its answer; anything
        // logged after this call is not returned.
        Frames();
        // With 10 lines before and 13 after, GetRange(10, 3) returns the three new lines.
        return m_log.GetRange(count, m_log.Count - count);
    }

    private App Open()
    {
        App app = StartApp();
        // Without this toggle, typed lines are not run as commands, as the back-quote test shows.
        Run("`");
        return app;
    }

    [Fact]
    public void PlayerWritesEachLevelTheGameRequests()
    {
        StringWriter output = new StringWriter();
        TextWriter standardOutput = System.Console.Out;
        TextReader standardInput = System.Console.In;
        System.Console.SetOut(output);
        // Scripted input for the player: a back quote opens the console, then "load 4" requests
        // level 4.
        System.Console.SetIn(new StringReader("`\nload 4\n"));
        try
        {
            // The finally block restores the real console streams even if Main throws, so later
            // tests still write to the real output.
            Player.Main(new string[0]);
        }
        finally
        {
            System.Console.SetOut(standardOutput);
            System.Console.SetIn(standardInput);
        }
        // Splitting on '\n' and trimming '\r' makes the check hold whichever line ending the
        // StringWriter uses.
        string[] lines = output.ToString().Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
        // The startup level is requested first, then the one "load 4" maps to.
        Assert.Contains("level requested: publisher_logo", lines);
        Assert.Contains("level requested: 04_first_floor_wh", lines);
    }

    [Fact]
    public void BackQuoteOpensTheConsoleWhereTypedLinesRunCommandsAndBackspaceEdits()
    {
        StartApp();
        // The console is still closed here, so the line is not run.
        Assert.DoesNotContain("empty screen stack", Run("topscreenname"));

        Run("`");
        Assert.True(Console.visible);
        // Each "\b" removes one character: "topscreenmane" less four is "topscreen", and "name"
        // then completes "topscreenname".
        Assert.Contains("empty screen stack", Run("topscreenmane\b\b\b\bname"));
        // Only the first word is named as the unknown command; the rest are treated as its
        // arguments.
        Assert.Contains("unknown command nothing", Run("nothing at all"));

        Run("`");
        Assert.False(Console.visible);
        Assert.DoesNotContain("empty screen stack", Run("topscreenname"));
    }

    [Fact]
    public void LoadRequestsTheNumberedLevelAndAnswersItsErrorsTopScreenNameAndReloadSceneFollowTheTopScreen()
    {
        // Only 01_zoom_floor gets a screen built, so the loads before it just add to
        // requestedLevels and the stack stays empty.
        OnLevel("01_zoom_floor", () => Build<Screen>("01_zoom_floor"));
        Open();
        Assert.Contains("empty screen stack", Run("topscreenname"));
        Assert.Contains("empty screen stack", Run("reloadscene"));
        // Arguments are checked in this order: count, integer level, positive level, known level,
        // then an integer sub level index.
        Assert.Contains("not enough arguments", Run("load"));
        Assert.Contains("first argument should be integer", Run("load one"));
        Assert.Contains("level num should be positive.", Run("load -1"));
        Assert.Contains("level not found", Run("load 5"));
        Assert.Contains("level not found", Run("load 1 ho"));
        Assert.Contains("sub level index should be integer", Run("load 1 zoom two"));
        Assert.Contains("loading level 01_mg_snake_puzzle_wh", Run("load 1"));
        Assert.Contains("loading level 142_kitchen_r", Run("loadlevel 142 kitchen"));

        Assert.Contains("loading level 01_zoom_floor", Run("load 1 zoom 2"));
        // publisher_logo comes from startup, and the rejected loads above add nothing to the list.
        Assert.Equal(new[] { "publisher_logo", "01_mg_snake_puzzle_wh", "142_kitchen_r", "01_zoom_floor" }, Application.requestedLevels);
        Assert.Contains("01_zoom_floor", Run("topscreenname"));

        // reloadscene clears game state, so this flag is gone afterwards, and it requests the top
        // screen's level again.
        GameState.Set("01_take_fork", true);
        Assert.Contains("reload scene 01_zoom_floor", Run("reloadscene"));
        Assert.False(GameState.Has("01_take_fork"));
        Assert.Equal("01_zoom_floor", Application.requestedLevels.Last());
        Assert.Equal("01_zoom_floor", App.screenStack.Top().name);
    }

    [Fact]
    public void AddToolTakesRegisteredToolsWithAllTheirPiecesGetToolsWhatTheTopSceneWantsGetAllToolsEveryOne()
    {
        OnLevel("main_menu", () => Build<Screen>("main_menu"));
        OnLevel("01_zoom_floor", () =>
        {
            Scene scene = Build<Scene>("01_zoom_floor");
            ActiveZone zone = new GameObject("zone").AddComponent<ActiveZone>();
            zone.transform.parent = scene.transform;
            // The scene's apply-tool task is what "get" reads to decide which tools the top scene
            // wants.
            scene.AddApplyToolTask("08_snail", zone, task => { }, Cursor.Type.Apply);
        });
        Open();
        App.LoadLevel("main_menu");
        Frames();
        // main_menu is a plain Screen with no tasks, so there is nothing to give.
        Assert.Contains("no active tools", Run("gettools"));
        App.LoadLevel("01_zoom_floor");
        Frames();
        Assert.Contains("adding 08_snail to inventory", Run("get"));
        // A tool is added with all its pieces at once: two for this one, four for 08_arrow.
        Assert.Equal(2, Tools.Get("08_snail").piecesFound);

        Assert.Contains("not enough arguments", Run("addtool"));
        // An unknown name is reported but does not stop the names after it.
        List<string> lines = Run("addtool 01_spoon 08_arrow nothing");
        Assert.Contains("adding 01_spoon to inventory", lines);
        Assert.Contains("adding 08_arrow to inventory", lines);
        Assert.Contains("tool nothing does not exist", lines);
        Assert.Equal(4, Tools.Get("08_arrow").piecesFound);

        Tools.Get("08_arrow").piecesFound = 1;
        Assert.Contains("tool 08_arrow already found", Run("addtool 08_arrow"));
        Assert.Equal(4, Tools.Get("08_arrow").piecesFound);

        Assert.Contains("all tools added", Run("getalltools"));
        // Every registered tool ends with piecesFound equal to its piece count.
        Assert.All(Tools.Registered().Values, tool => Assert.Equal(tool.pieces, Tools.Get(tool.name).piecesFound));
        Assert.Contains("opening inventory manually", Run("openinventory"));
    }

    [Fact]
    public void SetStateKeepsBoolFloatOrStringAndTheResetsClearTheirStates()
    {
        Open();
        // The diary and achievement commands below write to the current profile, so one must
        // exist.
        Profiles.AddProfile("ann", true);
        // setstate needs a name and a value.
        Assert.Contains("not enough arguments", Run("setstate a"));
        // The value's type is picked by parsing: "true" becomes a bool, "2.5" a float, anything
        // else a string.
        Assert.Contains("setting state a to True as bool", Run("setstate a true"));
        Assert.Contains("setting state b to 2.5 as float", Run("setstate b 2.5"));
        Assert.Contains("setting state c to open as string", Run("setstate c open"));
        Assert.Equal(true, GameState.Get("a"));
        Assert.Equal(2.5f, GameState.Get("b"));
        Assert.Equal("open", GameState.Get("c"));
        List<string> lines = Run("loggamestates");
        Assert.Contains("a is True", lines);
        Assert.Contains("c is open", lines);

        // System states go to AppState rather than GameState; "3" parses as a float.
        Assert.Contains("setting system state d to 3 as float", Run("setsystemstate d 3"));
        Assert.Equal(3f, AppState.Get("d"));
        // sethdstate accepts only a boolean argument.
        Assert.Contains("parse argument error", Run("sethdstate yes"));
        Assert.Contains("hd textures is disabled", Run("sethdstate false"));
        Assert.Equal(false, AppState.Get("HD_TEXTURE_STATE_IS_"));
        Assert.Contains("resetting system states", Run("resetsystemstates"));
        Assert.False(AppState.Has("d"));

        Assert.Contains("all diary pages enabled", Run("enablediarypages"));
        Assert.Equal(24, Profiles.current.journal.pagesCount);
        Assert.Contains("all achievements enabled", Run("takeachievements"));
        Assert.Equal("0_1_2", GameState.Get("achievement_frog_2"));
        // reset clears game states only; it is checked here through "a".
        Assert.Contains("resetting game states", Run("reset"));
        Assert.False(GameState.Has("a"));
    }

    [Fact]
    public void WinCompletesTheMinigameOrHiddenObjectSceneOnTopAndAnswersForOtherScreensAndAnEmptyStack()
    {
        OnLevel("main_menu", () => Build<Screen>("main_menu"));
        // m_returnLocationID is the level the game requests once the minigame is won.
        OnLevel("01_mg_snake_puzzle_wh", () => Build<MinigameScene>("01_mg_snake_puzzle_wh", scene => scene.m_returnLocationID = "01_prison_wh"));
        OnLevel("06_book_wh", () => Build<HiddenObjectScene>("06_book_wh"));
        Open();
        Build<MinigamePanel>("minigame_panel");
        // win checks for an empty stack before it checks the screen's type.
        Assert.Contains("Win command error: no screen in screen stack", Run("win"));
        App.LoadLevel("main_menu");
        Frames();
        Assert.Contains("Win command error: screen is neither minigame or hidden object scene", Run("win"));

        Run("load 1 mg");
        Assert.Contains("trying to win mg 01_mg_snake_puzzle_wh", Run("win"));
        // Winning sets the "<level>_complete" flag and requests the return location.
        Assert.True(GameState.Has("01_mg_snake_puzzle_wh_complete"));
        Assert.Equal("01_prison_wh", Application.requestedLevels.Last());

        Run("load 6");
        Assert.Contains("trying to win ho 06_book_wh", Run("win"));
        Assert.True(GameState.Has("06_book_wh_complete"));
    }

    [Fact]
    public void MemoryCommandsCountTheProcessTheLoadedTexturesAndTheRootObjects()
    {
        Open();
        // Single requires exactly one log line ending in " mb".
        string megabytes = Run("memoryusage").Single(line => line.EndsWith(" mb"));
        Assert.True(double.Parse(megabytes.Replace(" mb", string.Empty)) > 1d);

        // Resources is pointed at a folder holding a 64 by 32 PNG, and the root is restored in
        // finally even if the load fails.
        string root = Resources.rootPath;
        string folder = Path.Combine(m_folder, "resources");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "picture.png"), new Texture2D(64, 32).EncodeToPNG());
        long before = MemoryDiagnostic.GetTexturesMemoryUsage();
        try
        {
            Resources.rootPath = folder;
            Assert.NotNull(Resources.Load("picture"));
        }
        finally
        {
            Resources.rootPath = root;
        }
        // A loaded texture adds width times height times 4 bytes: 64 * 32 * 4 = 8192 on top of the
        // earlier total.
        Assert.Contains("textures usage: " + (before + 64 * 32 * 4) + "??", Run("texturesmemoryusage"));

        Assert.Empty(Run("unloadunusedmemory"));
        // The root object names arrive as one log line separated by newlines.
        string[] roots = Run("dumprootobjects").Single().Split('\n');
        Assert.Contains("App", roots);
        Assert.Contains("Console", roots);
    }

    [Fact]
    public void FocusLostMutesFreezesTheAppAndPausesTheAndroidMovieFocusBackUndoesIt()
    {
        App app = StartApp();
        GameObject movie = new GameObject("movie");
        // The movie player is reached through this tag, so the tag must be set before focus
        // changes.
        movie.tag = "android_movie";
        AndroidMoviePlayer player = movie.AddComponent<AndroidMoviePlayer>();
        Cursor cursor = app.GetComponentInChildren<Cursor>();

        Engine.ApplicationFocus(false);
        Assert.True(AudioSystem.muted);
        Assert.True(app.frozen);
        Assert.True(cursor.frozen);
        Assert.True(player.frozen);

        // Regaining focus is checked on the audio, app and cursor only.
        Engine.ApplicationFocus(true);
        Assert.False(AudioSystem.muted);
        Assert.False(app.frozen);
        Assert.False(cursor.frozen);
    }

    [Fact]
    public void PauseAndQuitSaveTheProfiles()
    {
        StartApp();
        Profiles.AddProfile("ann", true);
        GameState.Set("paused", true);
        // A pause with false saves nothing, so Load finds no saved profile.
        Engine.ApplicationPause(false);
        Assert.False(Profiles.Load());

        Profiles.AddProfile("ann", true);
        GameState.Set("paused", true);
        // Pausing with true saves; ApplyCurrent then copies the loaded profile into GameState.
        Engine.ApplicationPause(true);
        Assert.True(Profiles.Load());
        Profiles.ApplyCurrent();
        Assert.True(GameState.Has("paused"));

        GameState.Set("quit", true);
        Engine.ApplicationQuit();
        Assert.True(Profiles.Load());
        Profiles.ApplyCurrent();
        Assert.True(GameState.Has("quit"));
    }

    [Fact]
    public void PlayTimeIsSavedEveryTenSecondsAndTheLoggedTimesFollowIt()
    {
        StartApp();
        // Seconds since the Unix epoch minus 1000, so the first start lies 1000 s in the past.
        double firstStart = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds - 1000d;
        AppState.Set("FirstStartTime", (long)firstStart + "_str");
        // 11 s covers one 10-second save, so at least 10 s are stored.
        Seconds(11f);
        long saved = Convert.ToInt64(AppState.Get("TotalGameTime"));
        Assert.True(saved >= 10);

        Engine.Reset();
        StartApp();
        // Logged play time is round(24 * ln(saved)); with saved = 10, 24 * 2.303 = 55.3 gives
        // "55".
        Assert.Equal(Mathf.RoundToInt(24f * Mathf.Log(saved)).ToString(), App.LogPlayTime());
        // Calendar time since the first start: 24 * ln(1000) = 165.8, rounded to "166".
        Assert.Equal(Mathf.RoundToInt(24f * Mathf.Log(1000f)).ToString(), App.LogCalTime());
        // 5 s after the restart is before the next save, so the stored total is unchanged.
        Seconds(5f);
        Assert.Equal(saved.ToString(), AppState.Get("TotalGameTime"));
        Seconds(6f);
        Assert.True(Convert.ToInt64(AppState.Get("TotalGameTime")) >= saved + 10);
    }

    [Fact]
    public void F11SavesTheNextNumberedScreenshotInThePicturesFolder()
    {
        string home = Environment.GetEnvironmentVariable("HOME");
        string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        try
        {
            // Both variables point at the test folder so the pictures folder resolves inside it.
            Environment.SetEnvironmentVariable("HOME", m_folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_folder);
            string pictures = Directory.CreateDirectory(Path.Combine(m_folder, "Pictures")).FullName;
            // An existing screenshot numbered 2 makes the next free number 3.
            File.WriteAllBytes(Path.Combine(pictures, "frogo_screenshot2.png"), new byte[0]);
            StartApp();
            Key(KeyCode.F11);
            Assert.True(File.Exists(Path.Combine(pictures, "frogo_screenshot3.png")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        }
    }

    [Fact]
    public void QuitOpensNeitherTheSurveyNorTheLowResURLInThisEditionThoughTheirFilesAreThere()
    {
        StartApp();
        File.WriteAllText(Path.Combine(Application.dataPath + "/../", "survey.txt"), "http://survey");
        File.WriteAllText(Path.Combine(Application.dataPath + "/../", "play.url"), "http://lowres");
        // Quitting opens no URL even though both files exist.
        Engine.ApplicationQuit();
        Assert.Empty(Application.openedURLs);

        // Opening the survey directly reads survey.txt and opens its content.
        App.OpenSurveyURL();
        Assert.Equal(new[] { "http://survey" }, Application.openedURLs);
    }
}
