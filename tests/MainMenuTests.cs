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

public class MainMenuTests : GameTest
{
    private static readonly string[] s_menuButtons = { "m_playButton", "m_optionsButton", "m_extrasButton", "m_achievementButton", "m_creditsButton", "m_btnProfile", "m_unlockButton", "m_moreappButton" };

    public MainMenuTests()
    {
        OnePF.OpenIAB.ResetForTest();
        OnLevel("main_menu", () => Build<MainMenuScreen>("main_menu", FillMenu));
        OnLevel("message_dialog", () => Build<MessageDialog>("message_dialog", d => d.z = -7500f));
        OnLevel("yesno_dialog", () => Build<RequestDialog<bool>>("yesno_dialog", d => d.z = -7500f));
        OnLevel("mode_select", () => Build<RequestDialog<int>>("mode_select", d => d.z = -7500f));
        OnLevel("newProfile", () => Build<RequestDialog<string>>("newProfile", d => d.z = -7500f));
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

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
            Place(menu.transform.Find(s_menuButtons[i]).GetComponent<Sprite>(), 150f + 220f * i, 500f);
        }
        for (int i = 0; i < 5; i++)
        {
            Field<List<CompositionSequence>>(menu, "m_animationBubbleIdle").Add(Sequence(menu, "idle_" + i, 1f));
            Field<List<CompositionSequence>>(menu, "m_animationBubbleBurst").Add(Sequence(menu, "burst_" + i, 0.5f));
        }
    }

    private static Sprite MenuButton(string name)
    {
        return App.screenStack.Top().transform.Find(name).GetComponent<Sprite>();
    }

    private static T Top<T>() where T : Screen
    {
        return (T)App.screenStack.Top();
    }

    private void NewProfile(string name)
    {
        Profiles.Load();
        Profiles.AddProfile(name, true);
        Profiles.Save();
    }

    [Fact]
    public void CorruptProfilesAreReportedInTurnThenANameIsAskedAndOnlyANonEmptyOneMakesTheProfile()
    {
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
        Top<RequestDialog<string>>().Answer(string.Empty);
        Assert.Null(Profiles.current);

        App.LoadLevel("main_menu");
        Seconds(0.6f);
        Top<RequestDialog<string>>().Answer("Cid");
        Assert.Equal("Cid", Profiles.current.name);
        Assert.True(Profiles.Load());
        Assert.Equal("Cid", Profiles.current.name);
    }

    /// <summary>Opens the menu, waits for its buttons, clicks one and waits for its bubble.</summary>
    private static string Press(string button)
    {
        App.LoadLevel("main_menu");
        Seconds(1.2f);
        Click(MenuButton(button));
        Seconds(0.6f);
        return Application.requestedLevels.Last();
    }

    [Fact]
    public void PlayAsksTheModeStartsOrContinuesThenTheBonusChapterAndAfterBothAsksBeforeAReset()
    {
        StartApp();
        NewProfile("Ann");
        Assert.Equal("mode_select", Press("m_playButton"));
        Top<RequestDialog<int>>().Answer(1);
        Assert.Equal("00_intro", Application.requestedLevels.Last());
        Assert.Equal(1, Profiles.current.options.gameType);

        Profiles.current.lastLevel = "01_prison_wh";
        Assert.Equal("01_prison_wh", Press("m_playButton"));

        GameState.Set("STANDART_GAME_HAS_COMPLETE", true);
        GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
        Assert.Equal("100_intro", Press("m_playButton"));
        Assert.Equal(string.Empty, Profiles.current.lastLevel);

        GameState.Set("COLLECTORS_GAME_HAS_COMPLETE", true);
        GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
        Assert.Equal("yesno_dialog", Press("m_playButton"));
        Assert.Equal("Do you want to play again?", Top<RequestDialog<bool>>().m_content.text);
        Top<RequestDialog<bool>>().Answer(false);
        Assert.True(GameState.Has("COLLECTORS_GAME_HAS_COMPLETE"));
        Assert.Equal("yesno_dialog", Press("m_playButton"));
        Top<RequestDialog<bool>>().Answer(true);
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
        Click(MenuButton("m_creditsButton"));
        Assert.Equal("main_menu", Application.requestedLevels.Last());
        Seconds(0.6f);
        Assert.Equal("credits", Application.requestedLevels.Last());
        Assert.Equal("options_ios", Press("m_optionsButton"));
        Assert.Equal("extras_panel", Press("m_extrasButton"));
        Assert.Equal("profiles", Press("m_btnProfile"));
        Assert.Equal("promo_screen", Press("m_unlockButton"));
        int moreApps = Chartboost.calls.Count(call => call == "showMoreApps Default");
        Press("m_moreappButton");
        Assert.Equal(moreApps + 1, Chartboost.calls.Count(call => call == "showMoreApps Default"));
        Assert.Equal("message_dialog", Press("m_achievementButton"));
        Assert.Equal("Log in to see the achievements", Top<MessageDialog>().m_content.text);
    }

    [Fact]
    public void InterstitialFromTheThirdStartAndUnlockHiddenOnlyByAPurchase()
    {
        StartApp();
        NewProfile("Ann");
        int shown = Chartboost.calls.Count(call => call == "showInterstitial Default");
        for (int start = 1; start <= 3; start++)
        {
            App.LoadLevel("main_menu");
            Frames(2);
            Assert.Equal(shown + (start == 3 ? 1 : 0), Chartboost.calls.Count(call => call == "showInterstitial Default"));
            Assert.True(MenuButton("m_unlockButton").visible);
        }

        OnePF.OpenIAB.ResetForTest();
        OnePF.OpenIAB.AddTestPurchase(App.PurchaseName);
        App.LoadLevel("main_menu");
        Frames(2);
        Assert.False(MenuButton("m_unlockButton").visible);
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

        Sprite options = MenuButton("m_optionsButton");
        MouseAt(options.GetComponent<Collider>().bounds.center);
        Press();
        Assert.Equal("m_optionsButton", options.GetComponentInChildren<TextMesh>().text);
        MouseAt(new Vector2(1800f, 100f));
        Frames();
        Assert.Null(options.GetComponentInChildren<TextMesh>());
        Release();
    }
}
