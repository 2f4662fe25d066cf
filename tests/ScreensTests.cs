// Screens, the screen stack, dialogs and movies, run through App with each level's screen built
// as its scene would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test registers the levels it needs, starts App and drives it with frames, clicks and keys,
/// then checks the screen stack, the requested levels and the log.
/// </summary>
public class ScreensTests : GameTest
{
    private static int Count(List<string> lines, string line)
    {
        // Counts exact matches only, for checks where the number of repeats matters.
        return lines.Count(l => l == line);
    }

    private static bool Playing(string soundName)
    {
        // True when any loaded AudioItem with that name is playing.
        return UnityEngine.Object.FindObjectsOfType(typeof(AudioItem)).Cast<AudioItem>().Any(item => item.name == soundName && item.playing);
    }

    /// <summary>A button of the scene: a sized sprite at (x, y), in front of the screen's planes.</summary>
    private static T Place<T>(T button, float x, float y) where T : Sprite
    {
        button.width = 100f;
        button.height = 50f;
        button.transform.localPosition = new Vector3(x, y, -1f);
        return button;
    }

    private static void Answers<T>(RequestDialog<T> dialog, params T[] answers)
    {
        for (int i = 0; i < answers.Length; i++)
        {
            GameObject child = new GameObject("answer_" + i);
            child.transform.parent = dialog.transform;
            dialog.m_buttons.Add(Place(child.AddComponent<Button>(), 300f + 200f * i, 300f));
            dialog.m_answers.Add(answers[i]);
        }
    }

    [Fact]
    public void IntroMovieLoadsSubtitlesThenThePrisonLoadsWhenItEnds()
    {
        OnLevel("00_intro", () => Build<Scene_00_intro>("00_intro"));
        StartApp();

        App.LoadLevel("00_intro");
        Frames(2);
        Assert.Equal("00_intro", App.screenStack.Top().name);
        // The subtitle line is logged as soon as the intro has loaded.
        Assert.Contains("implement support of subtitles", m_log);
        // Off Android no plugin reports the start, so the movie's sound and voice stay silent.
        Assert.False(Playing("00/intro_sound"));
        // The prison is requested only after the movie's 1.2 seconds have passed.
        Assert.DoesNotContain("01_prison_wh", Application.requestedLevels);

        Seconds(1.2f);
        Assert.Contains("01_prison_wh", Application.requestedLevels);

        App.LoadLevel("00_intro");
        Seconds(1.5f);
        // Across both intro runs the log has no start event and exactly one end event.
        Assert.Equal(0, Count(m_log, "flurry event: 0040_1st_run_intro_start"));
        Assert.Equal(1, Count(m_log, "flurry event: 0045_1st_run_intro_end"));
    }

    [Theory]
    [InlineData("100_intro", "104_first_floor_wh")]
    [InlineData("77_outro", "main_menu")]
    [InlineData("demo", "main_menu")]
    public void MovieScreensLeadOnWhenTheirMovieEnds(string level, string next)
    {
        OnLevel("100_intro", () => Build<Scene_100_intro>("100_intro"));
        OnLevel("77_outro", () => Build<Scene_77_outro>("77_outro"));
        OnLevel("demo", () => Build<DemoScreen>("demo"));
        StartApp();

        App.LoadLevel(level);
        Frames(2);
        Assert.DoesNotContain(next, Application.requestedLevels);
        Seconds(1.2f);
        Assert.Equal(next, Application.requestedLevels.Last());
        // Only the outro sets STANDART_GAME_HAS_COMPLETE; the other movies leave it unset.
        Assert.Equal(level == "77_outro", GameState.Has("STANDART_GAME_HAS_COMPLETE"));
    }

    [Fact]
    public void InfoWindowShowsItsTextClosesOnButtonFadeOrEscapeOnTopAndCallsBackOnce()
    {
        OnLevel("scene", () => Build<Screen>("scene"));
        OnLevel("info_window", () => Build<InfoWindowScreen>("info_window", w => Place(w.m_closeButton, 960f, 300f)));
        StartApp();
        App.LoadLevel("scene");
        Screen scene = App.screenStack.Top();
        List<string> closed = new List<string>();

        InfoWindowScreen.Show("first", w => closed.Add(w.m_content.text));
        Frames();
        InfoWindowScreen window = (InfoWindowScreen)App.screenStack.Top();
        Assert.Equal("first", window.m_content.text);
        Assert.True(scene.frozen);
        Vector2 closeButton = window.m_closeButton.collider.bounds.center;
        // Clicking the close button twice still runs the callback once, and the scene is unfrozen
        // again.
        Click(closeButton);
        Click(closeButton);
        Assert.Equal(new[] { "first" }, closed);
        Assert.Same(scene, App.screenStack.Top());
        Assert.False(scene.frozen);

        InfoWindowScreen.Show("second", w => closed.Add(w.m_content.text));
        Frames();
        // A click at (100, 900), away from the window, also closes it and runs its callback.
        Click(new Vector2(100f, 900f));
        Assert.Equal(new[] { "first", "second" }, closed);

        InfoWindowScreen.Show("below", w => closed.Add(w.m_content.text));
        Frames();
        Screen below = App.screenStack.Top();
        // A second window on top fades the one below to opacity 0; Escape closes only the top
        // window, the lower one comes back to 1, and a second Escape closes that one.
        InfoWindowScreen.Show("above", w => closed.Add(w.m_content.text));
        Seconds(1f);
        Assert.Equal(0f, below.opacity);
        Key(KeyCode.Escape);
        Assert.Equal(new[] { "first", "second", "above" }, closed);
        Seconds(1f);
        Assert.Equal(1f, below.opacity);
        Key(KeyCode.Escape);
        Assert.Equal(new[] { "first", "second", "above", "below" }, closed);
        Assert.Same(scene, App.screenStack.Top());
    }

    [Fact]
    public void IngameMenuFreezesThePanelsAndLeavesForTheMainMenuOnlyOnYes()
    {
        OnLevel("scene", () => Build<Screen>("scene"));
        // Only the panel's menu button is placed, at (1800, 1000).
        OnLevel("ingame_panel", () => Build<IngamePanel>("ingame_panel", p => Place(p.transform.Find("m_btnMenu").GetComponent<Button>(), 1800f, 1000f)));
        OnLevel("ingame_menu", () => Build<IngameMenuScreen>("ingame_menu", m =>
        {
            string[] buttons = { "m_btnContinue", "m_btnOptions", "m_btnHelp", "m_btnMainMenu" };
            for (int i = 0; i < buttons.Length; i++)
            {
                // The four menu buttons sit in a row 300 apart from x 200 at y 500.
                Place(m.transform.Find(buttons[i]).GetComponent<TextButton>(), 200f + 300f * i, 500f);
            }
        }));
        // The dialog's scene puts it in front of the menu (z -7000).
        OnLevel("yesno_dialog", () => Build<RequestDialog<bool>>("yesno_dialog", d =>
        {
            Answers(d, true, false);
            d.z = -7500f;
        }));
        StartApp();
        // The panel is loaded additively first, so it is there alongside the scene.
        Application.LoadLevelAdditive("ingame_panel");
        App.LoadLevel("scene");
        Func<string, Component> button = name => App.screenStack.Top().transform.Find(name);

        // Two calls within one frame still request the menu level only once.
        IngameMenuScreen.DoShow();
        IngameMenuScreen.DoShow();
        Frames();
        Assert.Equal(1, Count(Application.requestedLevels, "ingame_menu"));
        Assert.True(IngamePanel.instance.frozen);
        Click(button("m_btnContinue"));
        Assert.Equal("scene", App.screenStack.Top().name);
        Assert.False(IngamePanel.instance.frozen);

        IngameMenuScreen.DoShow();
        Frames();
        Click(button("m_btnOptions"));
        Assert.Equal("options_ios", Application.requestedLevels.Last());
        Click(button("m_btnHelp"));
        Assert.Equal("main_menu_help", Application.requestedLevels.Last());

        Click(button("m_btnMainMenu"));
        // answer_1 is false, so the menu stays and main_menu is not requested; answer_0 is true,
        // so it hides the panel and requests main_menu.
        Click(button("answer_1"));
        Assert.Equal("ingame_menu", App.screenStack.Top().name);
        Assert.True(IngamePanel.visible);
        Assert.DoesNotContain("main_menu", Application.requestedLevels);
        Click(button("m_btnMainMenu"));
        Click(button("answer_0"));
        Assert.False(IngamePanel.visible);
        Assert.Equal("main_menu", Application.requestedLevels.Last());

        App.LoadLevel("scene");
        // After the scene is loaded again, the panel's menu button requests the menu level a
        // second time.
        Click(IngamePanel.instance.transform.Find("m_btnMenu"));
        Assert.Equal(2, Count(Application.requestedLevels, "ingame_menu"));
        IngameMenuScreen.DoShow();
        Frames();
        Key(KeyCode.Escape);
        Assert.Equal("scene", App.screenStack.Top().name);
    }

    [Fact]
    public void MessageDialogClosesByItselfAndRequestDialogHandsItsAnswerOver()
    {
        OnLevel("scene", () => Build<Screen>("scene"));
        OnLevel("message_dialog", () => Build<MessageDialog>("message_dialog", d => Place(d.m_closeButton, 960f, 300f)));
        OnLevel("mode_select", () => Build<RequestDialog<int>>("mode_select", d => Answers(d, 0, 1)));
        StartApp();
        App.LoadLevel("scene");
        int closed = 0;

        // The message closes by itself at 2 seconds: it is still shown at 1 second and gone at
        // 2.5, with its callback run once.
        MessageDialog.DoShow("message_dialog", "note", d => closed++, 2f);
        Seconds(1f);
        Assert.Equal("note", ((MessageDialog)App.screenStack.Top()).m_content.text);
        Seconds(1.5f);
        Assert.Equal(1, closed);
        Assert.Equal("scene", App.screenStack.Top().name);

        int answer = -1;
        // The callback reads the dialog's result, which is the answer paired with the clicked
        // button.
        RequestDialog<int>.DoShow("mode_select", d => answer = d.result);
        Frames();
        Click(App.screenStack.Top().transform.Find("answer_1"));
        Assert.Equal(1, answer);
        Assert.Equal("scene", App.screenStack.Top().name);
    }

    [Fact]
    public void SoundsEndWithOnFinishAMissingOneAtOnceAndStopWhenToldOrWithTheirLevel()
    {
        OnLevel("scene", () => Build<Screen>("scene"));
        StartApp();
        App.LoadLevel("scene");
        Screen scene = App.screenStack.Top();
        List<string> ended = new List<string>();

        // A sound with no clip finishes at once and is logged; the one-shot sound ends within 2.5
        // seconds; the looped one never calls onFinish and plays until the level is loaded again.
        scene.PlaySound("missing").onFinish = item => ended.Add("missing");
        scene.PlaySound("00/intro_sound").onFinish = item => ended.Add("once");
        scene.PlaySound("00/intro_sound", true).onFinish = item => ended.Add("loop");
        scene.PlayVoice("00/intro_voice");
        Frames(2);
        Assert.Equal(new[] { "missing" }, ended);
        Assert.Contains("AudioSystem: no clip sounds/missing", m_log);
        scene.StopVoice("00/intro_voice");
        Frames();
        Assert.False(Playing("00/intro_voice"));
        Seconds(2.5f);
        Assert.Equal(new[] { "missing", "once" }, ended);
        Assert.True(Playing("00/intro_sound"));

        App.LoadLevel("scene");
        Frames(2);
        Assert.False(Playing("00/intro_sound"));
        Assert.Equal(new[] { "missing", "once" }, ended);
    }

    [Fact]
    public void AMovieGoesWithItsScreenWhenAnotherLevelLoads()
    {
        OnLevel("00_intro", () => Build<Scene_00_intro>("00_intro"));
        OnLevel("scene", () => Build<Screen>("scene"));
        StartApp();

        App.LoadLevel("00_intro");
        Frames(2);
        // Loading another level during the intro stops it: after two seconds the prison has not
        // been requested and the intro sound is silent.
        App.LoadLevel("scene");
        Seconds(2f);
        Assert.DoesNotContain("01_prison_wh", Application.requestedLevels);
        Assert.False(Playing("00/intro_sound"));
    }
}
