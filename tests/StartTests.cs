/*
 * Starts the app through the shared test base and checks what a first start does, runs a console
 * command, then restarts to show that the first-start splash event and start time are not repeated
 * or rewritten.
 */
using System.Linq;
using Analytics;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Counts logged events with this exact name; the test compares counts before and after start,
    /// so entries already in the list don't matter.
    /// </summary>
    private static int SplashEvents()
    {
        return Flurry.events.Count(name => name == "0010_1st_splash_1");
    }

    private static int AdStarts()
    {
        return ChartboostSDK.Chartboost.calls.Count(call => call.StartsWith("CreateWithAppId"));
    }

    [Fact]
    public void FirstStartRegistersToolsAndCommandsRequestsTheLogoAndLogsTheFirstSplashOnce()
    {
        int splashEvents = SplashEvents();
        int adStarts = AdStarts();

        StartApp();

        Assert.Equal(new[] { "publisher_logo" }, Application.requestedLevels);
        Assert.Equal(splashEvents + 1, SplashEvents());
        Assert.Equal(adStarts + 1, AdStarts());
        Assert.EndsWith("_str", (string)AppState.Get("FirstStartTime"));
        // Set to a known value so the check after restart can tell whether the second start
        // rewrote it.
        AppState.Set("FirstStartTime", "1000_str");
        Key(KeyCode.BackQuote);
        Player.TypeLine("addtool 08_arrow");
        Frames();
        Assert.Equal(4, Tools.Get("08_arrow").piecesFound);
        Assert.DoesNotContain(m_log, line => line.Contains("Exception"));

        Engine.ApplicationQuit();
        Engine.Reset();
        StartApp();

        Assert.Equal(splashEvents + 1, SplashEvents());
        Assert.Equal("1000_str", AppState.Get("FirstStartTime"));
    }
}
