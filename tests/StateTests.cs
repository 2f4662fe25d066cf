/*
 * Exercises persistence: typed app-wide state, and per-profile game state, tools and journal saved
 * and reloaded through profiles. It also covers a profile file that can't be read, and
 * localization tables loaded from a resource path or an XML document.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class StateTests : GameTest
{
    [Fact]
    public void AppStateKeepsTypesAcrossLoadAndSetIfNotAnswersOnce()
    {
        AppState.Load();
        AppState.Set("b", true);
        AppState.Set("i", 7);
        AppState.Set("f", 1.5f);
        AppState.Set("s", "text");
        // SetIfNot answers true only when the key was not yet set; the second call keeps the
        // stored true, as the check after reload shows.
        Assert.True(AppState.SetIfNot("first"));
        Assert.False(AppState.SetIfNot("first", false));

        // Reloading must give each value back with its original type: a boolean, an int, a float
        // and a string, not text.
        AppState.Load();

        Assert.Equal(true, AppState.Get("b"));
        Assert.Equal(7, AppState.Get("i"));
        Assert.Equal(1.5f, AppState.Get("f"));
        Assert.Equal("text", AppState.Get("s"));
        Assert.Equal(true, AppState.Get("first"));
        // A key that was never set answers the given default.
        Assert.Equal(3, AppState.Get("absent", 3));
        AppState.Reset();
        AppState.Load();
        Assert.False(AppState.Has("b"));
    }

    [Fact]
    public void ProfileKeepsGameStateToolsAndJournalAcrossLoad()
    {
        App.RegisterTools();
        Profiles.Load();
        Profiles.AddProfile("Ann/1", true);
        GameState.Set("flag");
        GameState.Set("f", 0.5f);
        GameState.Set("s", "x");
        Assert.True(GameState.SetIfNot("i", 2));
        Assert.False(GameState.SetIfNot("i", 3));
        Tools.Add("01_triangular_puzzle");
        Tools.Add("01_spoon");
        // Adding a held tool again keeps one entry but counts another piece, so after reload there
        // are two tools and the puzzle has piecesFound 2.
        Tools.Add("01_triangular_puzzle");
        Profiles.current.journal.AddPage("page_1");
        Profiles.current.lastLevel = "01_prison_wh";
        Profiles.Save();

        Assert.True(Profiles.Load());
        Profiles.ApplyCurrent();

        Assert.Equal("Ann/1", Profiles.current.name);
        Assert.Equal("01_prison_wh", Profiles.current.lastLevel);
        // gameType was never set, so -1 is what a new profile keeps through save and load.
        Assert.Equal(-1, Profiles.current.options.gameType);
        Assert.Equal(true, GameState.Get("flag"));
        Assert.Equal(0.5f, GameState.Get("f"));
        Assert.Equal("x", GameState.Get("s"));
        Assert.Equal(2, GameState.Get("i"));
        Assert.Equal(new[] { "01_triangular_puzzle", "01_spoon" }, Tools.GetAllAlive().ConvertAll(t => t.name));
        Assert.Equal(2, Tools.Get("01_triangular_puzzle").piecesFound);
        Assert.Equal(new[] { "page_1" }, Profiles.current.journal.pages);
        // lastAddedPage is an index, and the only page added sits at 0.
        Assert.Equal(0, Profiles.current.journal.lastAddedPage);

        Tools.Remove("01_triangular_puzzle");
        // Reset clears the remaining tools too: the spoon, never removed by name, is gone
        // afterwards.
        GameState.Reset();
        Assert.Null(Tools.Get("01_spoon"));
        Assert.Empty(Tools.GetAllAlive());
    }

    [Fact]
    public void UnreadableProfileIsReportedAndNotCurrent()
    {
        Profiles.Load();
        Profiles.AddProfile("Bob", true);
        GameState.Set("flag");
        Profiles.Save();
        // Overwrites Bob's saved file with text that can't be parsed.
        File.WriteAllText(Path.Combine(Profiles.GetSavePath(), "Bob.profile"), "garbage");

        // Failure is reported by the return value, leaves no current profile, lists the profile by
        // name and drops its game state.
        Assert.False(Profiles.Load());

        Assert.Null(Profiles.current);
        Assert.Equal(new[] { "Bob" }, Profiles.corruptProfiles);
        Assert.False(GameState.Has("flag"));
    }

    [Fact]
    public void LocalizationAnswersTheKeyForMissingTextsAndInitReplacesTables()
    {
        Localization.Init("text/en");
        Assert.Equal("Spoon", Localization.GetString("01_spoon", "tools"));
        Assert.Equal("No sound card found", Localization.GetString("no_sound_card"));

        XmlDocument document = new XmlDocument();
        document.LoadXml("<localization><table name=\"credits\"><string key=\"a\">A</string></table></localization>");
        // Init with a document replaces all tables, so the tools table from the first Init no
        // longer answers.
        Localization.Init(document);

        // A missing text answers its own key.
        Assert.Equal("01_spoon", Localization.GetString("01_spoon", "tools"));
        Assert.Equal("missing", Localization.GetString("missing", "credits"));
        Assert.Equal(new[] { "a" }, Localization.TableKeys("credits"));
        Assert.Empty(Localization.TableKeys("nothing"));
        // Init from the text/none path leaves the credits table from the document in place.
        Localization.Init("text/none");
        Assert.Equal("a", Localization.GetString("a", "credits"));
    }
}
