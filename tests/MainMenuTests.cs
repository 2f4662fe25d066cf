// The main menu and the extras, run through App with each level's screen built as its scene would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using CompositionTool;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the main menu and the extras; each test registers builders with OnLevel, and a level
/// loaded without one is only recorded in Application.requestedLevels.
/// </summary>
public class MainMenuTests : GameTest
{
    /// <summary>
    /// The order sets each button's slot in the row FillMenu lays out, and every name must be a
    /// child of the menu carrying a Sprite.
    /// </summary>
    private static readonly string[] s_menuButtons = { "m_playButton", "m_optionsButton", "m_extrasButton", "m_achievementButton", "m_creditsButton", "m_btnProfile", "m_unlockButton", "m_moreappButton" };

    public MainMenuTests()
    {
        // Cleared before any level is built, so a purchase added by an earlier test cannot hide
        // the unlock button or set App.isPurchased here.
        OnePF.OpenIAB.ResetForTest();
        OnLevel("main_menu", () => Build<MainMenuScreen>("main_menu", FillMenu));
        // All dialogs sit at z -7500, nearer than the menu's buttons at -1 and the -5000 panels,
        // so a click reaches the dialog before anything beneath it.
        OnLevel("message_dialog", () => Build<MessageDialog>("message_dialog", d => d.z = -7500f));
        OnLevel("yesno_dialog", () => Build<RequestDialog<bool>>("yesno_dialog", d => d.z = -7500f));
        OnLevel("mode_select", () => Build<RequestDialog<int>>("mode_select", d => d.z = -7500f));
        OnLevel("newProfile", () => Build<RequestDialog<string>>("newProfile", d =>
        {
            d.z = -7500f;
            // The button and its answer are added together so they stay at the same index; this is
            // the OK button the label test clicks.
            d.m_buttons.Add(Place(Child<Button>(d, "ok"), 960f, 300f));
            d.m_answers.Add(string.Empty);
        }));
    }

    public override void Dispose()
    {
        // A test's purchase leaves the billing stand-in with the test.
        OnePF.OpenIAB.ResetForTest();
        base.Dispose();
    }

    /// <summary>
    /// Writes a private field by name through FieldOf, so a misspelt or renamed field fails the
    /// test there.
    /// </summary>
    private static void Set(object owner, string name, object value)
    {
        FieldOf(owner, name).SetValue(owner, value);
    }

    /// <summary>
    /// The new object is parented before the component is added, so the component starts out under
    /// its parent's transform.
    /// </summary>
    private static T Child<T>(Component parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    /// <summary>A viewer's scene: its arrow buttons beside it and one sprite per texture in it.</summary>
    private static void FillViewer(ImageViewer viewer, params Texture[] textures)
    {
        // The arrows go under the viewer's parent, beside it, so the viewer's own children are
        // only the image sprites added below.
        Set(viewer, "m_btnLeft", Place(Child<Button>(viewer.transform.parent, "left"), 200f, 540f));
        Set(viewer, "m_btnRight", Place(Child<Button>(viewer.transform.parent, "right"), 1700f, 540f));
        foreach (Texture texture in textures)
        {
            // Each sprite takes its texture's name, which is what CurrentImage.name is checked
            // against; the 300 by 200 size does not depend on the texture's size.
            Sprite.Create(texture.name, null, texture, new Vector2(300f, 200f)).transform.parent = viewer.transform;
        }
    }


    private static bool Disabled(Button button)
    {
        return !button.enabled;
    }

    /// <summary>
    /// Every placed sprite is 100 by 50 at local z -1, one step in front of its parent, so the
    /// click helpers hit it rather than the screen.
    /// </summary>
    private static T Place<T>(T sprite, float x, float y) where T : Sprite
    {
        sprite.width = 100f;
        sprite.height = 50f;
        sprite.transform.localPosition = new Vector3(x, y, -1f);
        return sprite;
    }

    private static CompositionSequence Sequence(Component owner, string name, float duration)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = owner.transform;
        CompositionSequence sequence = gameObject.AddComponent<CompositionSequence>();
        sequence.duration = duration;
        return sequence;
    }

    /// <summary>The menu's scene: buttons in a row, one idle and one burst bubble per button.</summary>
    private static void FillMenu(MainMenuScreen menu)
    {
        for (int i = 0; i < s_menuButtons.Length; i++)
        {
            // The row runs from x 150 for the play button to 150 + 220 * 7 = 1690 for the
            // more-apps button, all at y 500.
            Place(menu.transform.Find(s_menuButtons[i]).GetComponent<Sprite>(), 150f + 220f * i, 500f);
        }
        // Five idle and five burst bubbles; a burst lasts 0.5 s, which is why a click is followed
        // by a 0.6 s wait before its level is checked.
        for (int i = 0; i < 5; i++)
        {
            Field<List<CompositionSequence>>(menu, "m_animationBubbleIdle").Add(Sequence(menu, "idle_" + i, 1f));
            Field<List<CompositionSequence>>(menu, "m_animationBubbleBurst").Add(Sequence(menu, "burst_" + i, 0.5f));
        }
    }

    /// <summary>An element of the top screen by its path.</summary>
    private static T Find<T>(string path) where T : Component
    {
        // Looks only under the top screen; a missing path or component ends in a null reference,
        // which fails the test.
        return App.screenStack.Top().transform.Find(path).GetComponent<T>();
    }

    private static bool Playing(string name)
    {
        // Searches every AudioItem in the scene, so a track counts as playing whichever object
        // owns it.
        return UnityEngine.Object.FindObjectsOfType(typeof(AudioItem)).Cast<AudioItem>().Any(item => item.name == name && item.playing);
    }

    /// <summary>
    /// Gives the app a saved profile, so the menu opens without asking for a name.
    /// </summary>
    private void NewProfile(string name)
    {
        Profiles.Load();
        Profiles.AddProfile(name, true);
        Profiles.Save();
    }

    [Fact]
    public void CorruptProfilesAreReportedInTurnThenANameIsAskedAndOnlyANonEmptyOneMakesTheProfile()
    {
        // Two unreadable profiles in the save folder; each one gets its own message, Ann's first.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Ann.profile"), "garbage");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Bob.profile"), "garbage");
        StartApp();
        App.LoadLevel("main_menu");
        Seconds(0.6f);
        Assert.Equal("\"Ann\" profile is corrupt", Top<MessageDialog>().m_content.text);
        Key(KeyCode.Escape);
        Assert.Equal("\"Bob\" profile is corrupt", Top<MessageDialog>().m_content.text);
        Key(KeyCode.Escape);
        Seconds(0.6f);
        // An empty name makes no profile, so Play asks for a name again instead of requesting
        // mode_select.
        Top<RequestDialog<string>>().Answer(string.Empty);
        Assert.Null(Profiles.current);
        Seconds(0.6f);
        Click(Find<Sprite>("m_playButton"));
        Seconds(1.2f);
        Assert.IsType<RequestDialog<string>>(App.screenStack.Top());
        Assert.DoesNotContain("mode_select", Application.requestedLevels);

        // Reloading the menu asks again; this time a name is given, and it must read back from
        // disk through Profiles.Load.
        App.LoadLevel("main_menu");
        Seconds(0.6f);
        Top<RequestDialog<string>>().Answer("Cid");
        Assert.Equal("Cid", Profiles.current.name);
        Assert.True(Profiles.Load());
        Assert.Equal("Cid", Profiles.current.name);
    }

    [Fact]
    public void ANewProfileNameIsShownAsTypedAndReturnAnswersItOrNothing()
    {
        StartApp();
        App.LoadLevel("main_menu");
        Seconds(0.6f);
        // Return with nothing typed answers the dialog with no name and leaves no current profile.
        Player.TypeLine(string.Empty);
        Frames();
        Assert.IsType<MainMenuScreen>(App.screenStack.Top());
        Assert.Null(Profiles.current);

        App.LoadLevel("main_menu");
        Seconds(0.6f);
        UnityEngine.Input.AddInputString("Mira Quilz");
        Frames();
        Assert.Equal("Mira Quilz", Top<RequestDialog<string>>().m_content.text);
        // "\b" deletes the last character before "l" is typed: "Mira Quilz" becomes "Mira Quill".
        UnityEngine.Input.AddInputString("\bl");
        Frames();
        Assert.Equal("Mira Quill", Top<RequestDialog<string>>().m_content.text);
        Player.TypeLine(string.Empty);
        Frames();
        Assert.IsType<MainMenuScreen>(App.screenStack.Top());
        Assert.Equal("Mira Quill", Profiles.current.name);
    }

    [Fact]
    public void TheMenuLabelShowsTheNameGivenWithTheOkButton()
    {
        StartApp();
        App.LoadLevel("main_menu");
        // Taken before the wait so the same label is checked before and after a name is given; it
        // shows the name upper-cased.
        TextMesh label = Field<TextMesh>(Top<MainMenuScreen>(), "m_playerName");
        Seconds(0.6f);
        Assert.Equal("Profile name", label.text);
        UnityEngine.Input.AddInputString("Mira Quill");
        Frames();
        Click(Top<RequestDialog<string>>().m_buttons[0]);
        Assert.Equal("MIRA QUILL", label.text);
    }

    [Fact]
    public void EscapeOnAMessageClosesTheMessageOnlyOverTheMenuAndOverTheExtras()
    {
        // The extras builders are registered before the app starts.
        ExtrasLevel();
        StartApp();
        NewProfile("Ann");
        Assert.Equal("message_dialog", PressMenuButton("m_achievementButton"));
        Key(KeyCode.Escape);
        Assert.IsType<MainMenuScreen>(App.screenStack.Top());
        Key(KeyCode.Escape);
        Assert.Equal("Do you want to exit?", Top<RequestDialog<bool>>().m_content.text);

        ExtrasPanel.DoLoad();
        Frames();
        Click(Find<Button>("m_buttonPlay"));
        Frames();
        Assert.Equal("Complete the standard game first", Top<MessageDialog>().m_content.text);
        Key(KeyCode.Escape);
        Assert.IsType<BonusGameplayScreen>(App.screenStack.Top());
        // The first Escape closes only the message and leaves the panel open; the second closes
        // the panel.
        Assert.NotNull(ExtrasPanel.instance);
        Key(KeyCode.Escape);
        Assert.Null(ExtrasPanel.instance);
    }

    /// <summary>Opens the menu, waits for its buttons, clicks one and waits for its bubble.</summary>
    private static string PressMenuButton(string button)
    {
        App.LoadLevel("main_menu");
        Seconds(1.2f);
        Click(Find<Sprite>(button));
        Seconds(0.6f);
        return Application.requestedLevels.Last();
    }

    [Fact]
    public void PlayAsksTheModeStartsOrContinuesThenTheBonusChapterAndAfterBothAsksBeforeAReset()
    {
        StartApp();
        NewProfile("Ann");
        Assert.Equal("mode_select", PressMenuButton("m_playButton"));
        // Answer 1 becomes the profile's game type and starts the first chapter from its intro.
        Top<RequestDialog<int>>().Answer(1);
        Assert.Equal("00_intro", Application.requestedLevels.Last());
        Assert.Equal(1, Profiles.current.options.gameType);

        // A saved last level is continued instead of asking for the mode.
        Profiles.current.lastLevel = "01_prison_wh";
        Assert.Equal("01_prison_wh", PressMenuButton("m_playButton"));

        // Once the standard game is complete, Play starts the bonus chapter and clears the saved
        // last level.
        GameState.Set("STANDART_GAME_HAS_COMPLETE", true);
        GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
        Assert.Equal("100_intro", PressMenuButton("m_playButton"));
        Assert.Equal(string.Empty, Profiles.current.lastLevel);

        GameState.Set("COLLECTORS_GAME_HAS_COMPLETE", true);
        GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
        Assert.Equal("yesno_dialog", PressMenuButton("m_playButton"));
        Assert.Equal("Do you want to play again?", Top<RequestDialog<bool>>().m_content.text);
        // Declining the replay keeps the completion flags.
        Top<RequestDialog<bool>>().Answer(false);
        Assert.True(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
        Assert.Equal("yesno_dialog", PressMenuButton("m_playButton"));
        Top<RequestDialog<bool>>().Answer(true);
        // The frame after "yes" clears the collector's flag, sets the game type back to -1 and
        // opens the mode question again.
        Frames();
        Assert.False(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
        Assert.Equal(-1, Profiles.current.options.gameType);
        Top<RequestDialog<int>>().Answer(0);
        Assert.Equal("00_intro", Application.requestedLevels.Last());
    }

    [Fact]
    public void ButtonsLoadTheirScreensAfterTheBubbleAndAskTheStandIns()
    {
        StartApp();
        NewProfile("Ann");
        App.LoadLevel("main_menu");
        Seconds(1.2f);
        Click(Find<Sprite>("m_creditsButton"));
        // The level is only requested once the burst bubble has played.
        Assert.Equal("main_menu", Application.requestedLevels.Last());
        Seconds(0.6f);
        Assert.Equal("credits", Application.requestedLevels.Last());
        Assert.Equal("options_ios", PressMenuButton("m_optionsButton"));
        Assert.Equal("extras_panel", PressMenuButton("m_extrasButton"));
        Assert.Equal("profiles", PressMenuButton("m_btnProfile"));
        Assert.Equal("promo_screen", PressMenuButton("m_unlockButton"));
        // Counted before and after, since the call list is not emptied between presses.
        int moreApps = Chartboost.calls.Count(call => call == "showMoreApps Default");
        PressMenuButton("m_moreappButton");
        Assert.Equal(moreApps + 1, Chartboost.calls.Count(call => call == "showMoreApps Default"));
        Assert.Equal("message_dialog", PressMenuButton("m_achievementButton"));
        Assert.Equal("Log in to see the achievements", Top<MessageDialog>().m_content.text);
    }

    [Fact]
    public void InterstitialFromTheThirdStartAndUnlockHiddenOnlyByAPurchase()
    {
        StartApp();
        NewProfile("Ann");
        // Counted before the loop, so calls made before it are not included.
        int shown = Chartboost.calls.Count(call => call == "showInterstitial Default");
        for (int start = 1; start <= 3; start++)
        {
            App.LoadLevel("main_menu");
            Frames(2);
            // Only the third load of the menu shows an interstitial; the unlock button stays
            // visible without a purchase.
            Assert.Equal(shown + (start == 3 ? 1 : 0), Chartboost.calls.Count(call => call == "showInterstitial Default"));
            Assert.True(Find<Sprite>("m_unlockButton").visible);
        }

        // Cleared first so that only the purchase added here is present.
        OnePF.OpenIAB.ResetForTest();
        OnePF.OpenIAB.AddTestPurchase(App.PurchaseName);
        App.LoadLevel("main_menu");
        Frames(2);
        Assert.False(Find<Sprite>("m_unlockButton").visible);
        Assert.True(App.isPurchased);
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndAButtonShowsItsLabelWhilePressed()
    {
        StartApp();
        NewProfile("Ann");
        App.LoadLevel("main_menu");
        Seconds(1.2f);
        Key(KeyCode.Escape);
        Assert.Equal("Do you want to exit?", Top<RequestDialog<bool>>().m_content.text);
        Top<RequestDialog<bool>>().Answer(false);
        Assert.False(Application.quitRequested);
        Key(KeyCode.Escape);
        Top<RequestDialog<bool>>().Answer(true);
        Assert.True(Application.quitRequested);

        Sprite options = Find<Sprite>("m_optionsButton");
        // Pressing on the collider's centre shows the button's name as its label while the button
        // is held.
        MouseAt(options.GetComponent<Collider>().bounds.center);
        Press();
        Assert.Equal("m_optionsButton", options.GetComponentInChildren<TextMesh>().text);
        // Moving off the button before release removes the label, so the release does not act as a
        // click.
        MouseAt(new Vector2(1800f, 100f));
        Frames();
        Assert.Null(options.GetComponentInChildren<TextMesh>());
        Release();

        // The message is closed before the achievement button's label goes by its timer.
        Sprite achievements = Find<Sprite>("m_achievementButton");
        Click(achievements);
        Assert.NotNull(achievements.GetComponentInChildren<TextMesh>());
        Key(KeyCode.Escape);
        Assert.IsType<MainMenuScreen>(App.screenStack.Top());
        Assert.Null(achievements.GetComponentInChildren<TextMesh>());
    }

    [Fact]
    public void CreditsListTheTableScrollUpAndReturnToTheMenuOnEscapeCloseOrTheEnd()
    {
        OnLevel("credits", () => Build<Credits>("credits", c =>
        {
            // The credits need a font and a scroll speed of 300 before they can lay out and move
            // their text.
            Set(c, "MainFont", new Font());
            Set(c, "ScrollSpeed", 300f);
            Place(c.transform.Find("m_btnClose").GetComponent<Button>(), 1800f, 1000f);
        }));
        // An empty builder keeps the return to the menu from building the whole menu.
        OnLevel("main_menu", () => { });
        StartApp();
        App.LoadLevel("credits");
        Seconds(0.6f);
        Transform area = Top<Credits>().transform.Find("ScrolledArea");
        Assert.Equal(new[] { "Credits", "Thank you for playing" }, area.GetComponentsInChildren<TextMesh>().Select(text => text.text));
        float y = area.localPosition.y;
        Frames();
        // The scrolled area moves up every frame.
        Assert.True(area.localPosition.y > y);
        Key(KeyCode.Escape);
        Assert.Equal("main_menu", Application.requestedLevels.Last());

        App.LoadLevel("credits");
        Frames(2);
        Click(Top<Credits>().transform.Find("m_btnClose"));
        Assert.Equal("main_menu", Application.requestedLevels.Last());

        App.LoadLevel("credits");
        // At 3 s the credits are still running, and by 5 s they have reached their end and
        // returned to the menu.
        Seconds(3f);
        Assert.Equal("credits", Application.requestedLevels.Last());
        Seconds(2f);
        Assert.Equal("main_menu", Application.requestedLevels.Last());
    }

    /// <summary>The extras panel's scene: a tab per extras screen along the top, close on the right.</summary>
    private void ExtrasLevel()
    {
        string[] screens = { "game_video_screen", "bonus_gameplay_screen", "music_screen" };
        OnLevel("extras_panel", () => Build<ExtrasPanel>("extras_panel", panel =>
        {
            for (int i = 0; i < screens.Length; i++)
            {
                GameObject tab = new GameObject("tab_" + i);
                tab.transform.parent = panel.transform;
                Field<List<TextButton>>(panel, "m_panelButton").Add(Place(tab.AddComponent<TextButton>(), 500f + 300f * i, 1000f));
                Field<List<string>>(panel, "m_panelScreen").Add(screens[i]);
            }
            Place(panel.transform.Find("m_buttonClose").GetComponent<Button>(), 1800f, 1000f);
        }));
        OnLevel("bonus_gameplay_screen", () => Build<BonusGameplayScreen>("bonus_gameplay_screen", b => Place(b.transform.Find("m_buttonPlay").GetComponent<Button>(), 960f, 500f)));
    }

    [Fact]
    public void ExtrasOpenOnTheBonusTabEachTabLoadsItsScreenAndCloseReturnsToTheMenu()
    {
        ExtrasLevel();
        StartApp();
        ExtrasPanel.DoLoad();
        Frames();
        // Skip(1) leaves out the first request; opening the extras requests the bonus screen first
        // and then the panel.
        Assert.Equal(new[] { "bonus_gameplay_screen", "extras_panel" }, Application.requestedLevels.Skip(1));
        List<TextButton> tabs = Field<List<TextButton>>(ExtrasPanel.instance, "m_panelButton");
        // The selected tab is drawn at full scale and the others at 0.75.
        Assert.Equal(new[] { 0.75f, 1f, 0.75f }, tabs.Select(tab => tab.transform.localScale.x));

        Click(tabs[2]);
        Assert.Equal("music_screen", Application.requestedLevels.Last());
        Assert.Equal(new[] { 0.75f, 0.75f, 1f }, tabs.Select(tab => tab.transform.localScale.x));
        Click(tabs[0]);
        // Clicking the tab that is already selected loads nothing more.
        Click(tabs[0]);
        Assert.Equal(1, Application.requestedLevels.Count(level => level == "game_video_screen"));
        Assert.Equal(new[] { 1f, 0.75f, 0.75f }, tabs.Select(tab => tab.transform.localScale.x));

        Click(ExtrasPanel.instance.transform.Find("m_buttonClose"));
        Assert.Equal("main_menu", Application.requestedLevels.Last());
        Assert.Null(ExtrasPanel.instance);
    }

    [Fact]
    public void BonusGameplayWaitsForTheStandardGameThenPlaysAndAfterTheChapterAsksBeforeAReset()
    {
        ExtrasLevel();
        StartApp();
        NewProfile("Ann");
        // Each call reloads the screen, so every click is made on a freshly built button.
        Func<Button> play = () =>
        {
            App.LoadLevel("bonus_gameplay_screen");
            Frames(2);
            return Find<Button>("m_buttonPlay");
        };
        Click(play());
        Frames();
        Assert.Equal("Complete the standard game first", Top<MessageDialog>().m_content.text);

        GameState.Set("STANDART_GAME_HAS_COMPLETE", true);
        Profiles.current.lastLevel = "04_first_floor_wh";
        Click(play());
        Assert.Equal("100_intro", Application.requestedLevels.Last());
        Assert.Equal(string.Empty, Profiles.current.lastLevel);

        GameState.Set("COLLECTORS_GAME_HAS_COMPLETE", true);
        Click(play());
        Frames();
        // With both games complete, Play asks before resetting; "yes" clears only the collector's
        // flag and starts the bonus chapter again.
        Assert.Equal("Do you want to reset the bonus chapter?", Top<RequestDialog<bool>>().m_content.text);
        Top<RequestDialog<bool>>().Answer(true);
        Assert.Equal("100_intro", Application.requestedLevels.Last());
        Assert.False(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
        Assert.True(GameState.Has("STANDART_GAME_HAS_COMPLETE"));
    }

    [Theory]
    [InlineData("concept_art_screen", "m_btnSave", "concept")]
    [InlineData("wallpaper_screen", "m_btnSet", "wallpaper")]
    public void ViewerStepsWithItsArrowsDisabledAtTheEndsAndSaveStoresTheShownImageInTheAlbum(string level, string save, string kind)
    {
        // The same fill serves both screens; the InlineData row decides which level is loaded.
        Action<Screen> fill = screen =>
        {
            Place(screen.transform.Find(save).GetComponent<Button>(), 960f, 100f);
            FillViewer(screen.transform.Find("m_viewer").GetComponent<ImageViewer>(), new Texture2D(40, 30) { name = "first" }, new Texture2D(64, 48) { name = "second" });
        };
        OnLevel("concept_art_screen", () => Build<ConceptArtScreen>(level, fill));
        OnLevel("wallpaper_screen", () => Build<WallpaperScreen>(level, fill));
        StartApp();
        App.LoadLevel(level);
        Frames(2);
        ImageViewer viewer = Find<ImageViewer>("m_viewer");
        // At the first image the left arrow is disabled.
        Assert.True(Disabled(Find<Button>("left")));
        Assert.False(Disabled(Find<Button>("right")));
        Click(Find<Button>("right"));
        // The second click lands on a disabled arrow and must not step past the last image.
        Click(Find<Button>("right"));
        Assert.Equal("second", viewer.CurrentImage.name);
        Assert.True(Disabled(Find<Button>("right")));
        Assert.False(Disabled(Find<Button>("left")));

        // Where the album cannot be written (a file stands in its place) no save is reported.
        string workingFolder = Directory.GetCurrentDirectory();
        // The current folder is switched so the save resolves "photo_album" inside m_folder;
        // finally restores it even if the click throws.
        Directory.SetCurrentDirectory(m_folder);
        try
        {
            File.WriteAllText("photo_album", string.Empty);
            Click(Find<Transform>(save));
            Frames();
        }
        finally
        {
            Directory.SetCurrentDirectory(workingFolder);
        }
        Assert.IsNotType<MessageDialog>(App.screenStack.Top());
        // The save tries three times and logs each failure.
        Assert.Contains("try 3: False", m_log);

        // Resolved after the folder is restored, so this album lies under the restored working
        // folder.
        string album = Path.GetFullPath("photo_album");
        Directory.CreateDirectory(album);
        // Files already there are set aside so that only the image saved now is matched.
        string[] before = Directory.GetFiles(album, kind + "_*.jpg");
        Click(Find<Transform>(save));
        Frames();
        string saved = Assert.Single(Directory.GetFiles(album, kind + "_*.jpg").Except(before));
        byte[] jpg = File.ReadAllBytes(saved);
        File.Delete(saved);
        Assert.Equal(((Texture2D)viewer.CurrentImage.texture).EncodeToJPG(), jpg);
        // A JPEG begins with the bytes FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));
        Assert.Equal("Saved\n", Top<MessageDialog>().m_content.text);
    }

    [Fact]
    public void MusicPlaysTheFirstTrackFollowsItWithTheSliderGoesOnToTheNextAndTheVolumeSliderSetsTheVolume()
    {
        string[] tracks = { "hero", "vedma_tango" };
        OnLevel("music_screen", () => Build<MusicScreen>("music_screen", m =>
        {
            for (int i = 0; i < tracks.Length; i++)
            {
                // Track rows sit at y 800 and 600; the names, pause sprites and sliders are paired
                // with them by index.
                Field<List<Sprite>>(m, "m_layerTrack").Add(Place(Child<Sprite>(m, "track_" + i), 500f, 800f - 200f * i));
                Field<List<string>>(m, "m_trackName").Add(tracks[i]);
                Field<List<Sprite>>(m, "m_trackPause").Add(Child<Sprite>(m, "pause_" + i));
                Field<List<Sprite>>(m, "m_trackSlider").Add(Child<Sprite>(m, "slider_" + i));
            }
            Transform volume = new GameObject("volume").transform;
            volume.parent = m.transform;
            volume.localPosition = new Vector3(960f, 200f, -1f);
            // The volume slider is moved into a holder at (960, 200) and placed at its origin, so
            // on screen it lies at the holder's position.
            m.transform.Find("m_volumeSlider").parent = volume;
            Place(volume.Find("m_volumeSlider").GetComponent<Sprite>(), 0f, 0f);
        }));
        StartApp();
        // Set before the level loads so the screen starts from 0.5.
        AudioSystem.MusicVolume = 0.5f;
        App.LoadLevel("music_screen");
        Frames(2);
        Assert.True(Playing("hero"));
        Sprite slider = Find<Sprite>("slider_0");
        // After 7.5 s the first track's slider is within 10 of x 0, and by 15.5 s the next track
        // is playing.
        Seconds(7.5f);
        Assert.InRange(slider.x, -10f, 10f);
        Seconds(8f);
        Assert.True(Playing("vedma_tango"));
        Assert.False(Playing("hero"));

        // A 25-pixel drag across the 100-wide slider raises the volume from 0.5 to 0.75, and the
        // playing track follows it.
        MouseAt(new Vector2(970f, 210f));
        Press();
        MouseAt(new Vector2(995f, 200f));
        Release();
        Assert.Equal(0.75f, AudioSystem.MusicVolume, 3);
        Assert.Equal(0.75f, GameObject.Find("vedma_tango").GetComponent<AudioSource>().volume, 3);

        // A click on a track plays it, and a second click stops it.
        Click(Find<Transform>("track_0"));
        Assert.True(Playing("hero"));
        Click(Find<Transform>("track_0"));
        Assert.False(Playing("hero"));
    }

    [Fact]
    public void GameVideoStepsThroughItsMoviesAndPlayShowsTheCurrentOne()
    {
        MovieTexture[] movies = { new MovieTexture { name = "video_1" }, new MovieTexture { name = "video_2" } };
        OnLevel("game_video_screen", () => Build<GameVideoScreen>("game_video_screen", screen =>
        {
            MovieViewer viewer = Child<MovieViewer>(screen, "movies");
            FillViewer(viewer, movies);
            Set(screen, "m_viewer", viewer);
            // One time per movie, matched to the movies by index.
            Field<List<float>>(screen, "m_movieTime").AddRange(new[] { 1f, 2f });
            Place(screen.transform.Find("m_btnPlay").GetComponent<Button>(), 960f, 100f);
        }));
        StartApp();
        App.LoadLevel("game_video_screen");
        Frames(2);
        // Only the shown movie plays: the first on load, the second after a step to the right.
        Assert.Equal(new[] { true, false }, movies.Select(movie => movie.isPlaying));
        Click(Find<Button>("right"));
        Assert.Equal(new[] { false, true }, movies.Select(movie => movie.isPlaying));
        Assert.True(Disabled(Find<Button>("right")));

        Click(Find<Transform>("m_btnPlay"));
        Movie played = App.screenStack.Top().GetComponentInChildren<Movie>();
        // The movie that opens takes its name from the current texture with the prefix "movie_".
        Assert.Equal("movie_video_2", played.name);
    }

    [Fact]
    public void ScreensaverSetHandsTheScrToTheDesktopAndStoresTheChoice()
    {
        OnLevel("screensaver_screen", () => Build<ScreensaverScreen>("screensaver_screen", screen =>
        {
            Place(screen.transform.Find("m_btnSet").GetComponent<Button>(), 960f, 100f);
            FillViewer(screen.transform.Find("m_viewer").GetComponent<ImageViewer>(), new Texture2D(4, 4) { name = "frogs" });
        }));
        StartApp();
        App.LoadLevel("screensaver_screen");
        Frames(2);
        Click(Find<Transform>("m_btnSet"));
        Frames();
        Assert.Equal(Application.dataPath + "/extra_data/screensaver/WitchesPranks_FrogsFortune.scr", Desktop.ScreenSaver.path);
        // The choice is stored in app.config in the save folder, with the file named after the
        // shown image.
        Assert.Contains("current_scr", File.ReadAllText(Path.Combine(Profiles.GetSavePath(), "app.config")));
        Assert.Contains("frogs.ogv", File.ReadAllText(Path.Combine(Profiles.GetSavePath(), "app.config")));
        Assert.Equal("Screensaver set", Top<MessageDialog>().m_content.text);
    }
}
