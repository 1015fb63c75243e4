/*
 * Each test starts scene 0 through Play.Run and checks the printed menu, HUD and debug text. Where
 * the level is needed, it presses Return and then waits two frames. The settings test runs twice
 * in one shared folder, so the PlayerPrefs saved by the first run are read by the second.
 */
using System;
using Xunit;

/// <summary>The main menu and the real game's flow, started at scene 0 as the player starts it.</summary>
public class MenuTests
{
    [Fact]
    public void ReturnStartsTheLevelWithItsHudAndMusic()
    {
        string o = Play.Run(0, "show\nReturn\nwait 2\nshow");
        // Only the output before the menu's Start line is searched, so the music that plays once
        // the level has started does not count.
        Assert.DoesNotContain("Audio: track", o.Substring(0, o.IndexOf("Start: Return")));
        Assert.Contains("Audio: track1 plays", o);
        Assert.Contains("Time: 89:98", o);
        Assert.Contains("Kills: 0", o);
    }

    [Fact]
    public void TheGameGetsItsLevelDataFromTheLevelManager()
    {
        string o = Play.Run(0, "Return\nwait 2\nLeftControl+F+Alpha4\nwait 1\nshow");
        Assert.Contains("Level: Fields\nCurrent Level: 4\nPreload Status: 1", o);
        // Only dev mode starts with the level's grains.
        Assert.Contains("Grains: 0", o);
    }

    [Fact]
    public void PauseThenBackToTheMenuThenAFreshGame()
    {
        string o = Play.Run(0, "Return\nwait 2\nW 10\nwait 60\nEscape\nshow\nsend UI MainMenu\nwait 2\nshow\nReturn\nwait 2\nshow");
        Assert.Contains("PauseFields: Paused", o);
        Assert.Contains("Collected: 3", o);
        string menu = o.Substring(o.LastIndexOf("PauseFields"));
        Assert.Contains("Start: Return: start game", menu);
        // Searching only after the last Start line shows that the new game's can count is back at
        // zero.
        Assert.Contains("Collected: 0", menu.Substring(menu.IndexOf("Start: Return")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void NoShotAndNoPlantingWithoutGrains()
    {
        // The cans on the way give 6 grains and the six Space presses spend them, so the last
        // Space, near the planting spots, neither fires nor plants.
        string o = Play.Run(0, "Return\nwait 2\nW 5\nwait 150" + string.Concat(Array.ConvertAll(new int[6], _ => "\nSpace\nwait 1")) + "\nwait 135\nSpace\nwait 1\nshow\nwhere Bullet(Clone)");
        Assert.Contains("Collected: 3", o);
        Assert.Contains("Grains: 0", o);
        Assert.Contains("Saved: 0", o);
        Assert.Contains("? Object reference", o);
    }

    [Fact]
    public void DebugOverlayTogglesOncePerPress()
    {
        string o = Play.Run(0, "LeftControl+F+Alpha4 2\nwait 1\nshow\nLeftControl+F+Alpha4\nwait 1\nshow");
        // Holding the chord for two frames must toggle the overlay only once, so its header is
        // printed a single time.
        Assert.Equal(1, o.Split("Debug Mode").Length - 1);
        Assert.Contains("Level: Main Menu\nCurrent Level: 0", o);
        // Dev mode has no LevelManager; the overlay still shows.
        o = Play.Run(1, "LeftControl+F+Alpha4\nwait 1\nshow");
        Assert.Contains("Audio LoopCycle: 89.980\nServer communication: none", o);
    }

    [Fact]
    public void QuitMenuOpensClosesAndQuits()
    {
        string o = Play.Run(0, "Escape\nshow\nEscape\nshow\nEscape\nsend QuitMenu Quit\nwait 1\nshow");
        // Only the first show, with the menu open, may print the question; the show after closing
        // the menu and the one after Quit must not.
        Assert.Equal(1, o.Split("Question: Quit the game?").Length - 1);
    }

    [Fact]
    public void OptionsChangeSettingsAndCansAndAreKeptForTheNextStart()
    {
        string folder = Play.NewFolder();
        string first = Play.In(folder, null, 0, "show\nsend Options SetVolume 0\nsend Options ToggleTimer\nshow\nsend Options SavePrefs");
        Assert.Contains("Timer: False", first);
        // Volume is still on at the first show, so only that show prints it.
        Assert.Equal(1, first.Split("VolumeOn: on").Length - 1);
        string next = Play.In(folder, null, 0, "show\nReturn\nwait 2\nshow");
        Assert.DoesNotContain("VolumeOn", next);
        Assert.DoesNotContain("TimerOn", next);
        Assert.Contains("VSyncOn: on", next);
        Assert.Contains("MouseOn: on", next);
        // With the timer off the level's timer label is never written.
        Assert.DoesNotContain("Time: 8", next);
    }

    [Fact]
    public void CreditsScanFiveProductsThenReturnToTheMenu()
    {
        string o = Play.Run(0, "send Credits StartSequence\nwait 100\nshow\nwait 330\nshow\nwait 200");
        Assert.Contains("Credit: Music:", o);
        Assert.Equal(5, o.Split("Audio: scan plays").Length - 1);
        string end = o.Substring(o.LastIndexOf("Start: Return"));
        Assert.Contains("Money: 0.00", end);
        Assert.DoesNotContain("PersonalBest", end);
    }
}
