/*
 * Each test types one command script into a fresh game process through Play.Run, then looks for
 * exact position, counter or log text in what it prints. The expected numbers follow from frames
 * of 0.02 s: the timer drops one second per 50 waited frames, and a can turns 1.2 degrees per
 * frame. A "where" for an object that is gone prints a line starting "? Object reference".
 */
using Xunit;

/// <summary>What a level does, played in dev mode (scene 1 on its own, ten starting grains).</summary>
public class LevelTests
{
    [Fact]
    public void BallRollsWhereTheCameraLooksAndTheCameraOrbitsWithTheMouse()
    {
        // The mouse move swings the camera by 90 degrees, so it sits 6 units behind the start on
        // x, and W then rolls the ball 0.62 along +x instead of +z.
        string o = Play.Run(1, "mouse 30 0 3\nwhere Camera\nW 10\nwait 10\nwhere PlayerSphere");
        Assert.Contains("Camera at (-6.00, 1.50, 0.00) turned (0.00, 90.00, 0.00)", o);
        Assert.Contains("PlayerSphere at (0.62, 0.50, 0.00)", o);
    }

    [Fact]
    public void CameraIsPulledInFrontOfTheWallBehind()
    {
        // The first test shows the camera 6 units behind the ball, but here it ends only 2.23
        // behind, at z -8.45 against the ball's -6.22.
        string o = Play.Run(1, "S 10\nwait 150\nwhere PlayerSphere\nwhere Camera");
        Assert.Contains("PlayerSphere at (0.00, 0.50, -6.22)", o);
        Assert.Contains("Camera at (0.00, 1.50, -8.45)", o);
    }

    [Fact]
    public void ProjectileOriginFollowsOnlyItsFlaggedAxes()
    {
        string o = Play.Run(1, "A 10\nwait 60\nW 10\nwait 10\nwhere PlayerSphere\nwhere ProjectileOrigin");
        // The ball has just respawned at height 1.5, but the origin keeps its height of 1.0 and
        // only copies the ball's z of 0.62.
        Assert.Contains("PlayerSphere at (0.00, 1.50, 0.62)", o);
        Assert.Contains("ProjectileOrigin at (0.00, 1.00, 0.62)", o);
    }

    [Fact]
    public void CansSpinAndBob()
    {
        string o = Play.Run(1, "where CanPickup\nwait 50\nwhere CanPickup\nwait 75\nwhere CanPickup");
        // The first report already includes one frame of spin, and the 50 frames after it add 60
        // degrees of turn and 0.25 of height.
        Assert.Contains("CanPickup at (0.00, 0.50, 2.00) turned (0.00, 1.20, 0.00)", o);
        Assert.Contains("CanPickup at (0.00, 0.75, 2.00) turned (0.00, 61.20, 0.00)", o);
        // The curve lasts two seconds, so at 2.52 s the bob is rising again.
        Assert.Contains("CanPickup at (0.00, 0.63, 2.00)", o);
    }

    [Fact]
    public void EachCanCountsAndGivesTwoGrains()
    {
        string o = Play.Run(1, "W 10\nwait 60\nshow\nwhere CanPickup");
        // 10 starting grains plus 2 from each of the 3 cans give 16.
        Assert.Contains("Collected: 3", o);
        Assert.Contains("Grains: 16", o);
        Assert.DoesNotContain("CanPickup at", o);
    }

    [Fact]
    public void FallingRespawnsAboveTheStartAtRest()
    {
        string o = Play.Run(1, "A 10\nwait 60\nwhere PlayerSphere\nwait 20\nwhere PlayerSphere");
        Assert.Contains("Leider verloren", o);
        // Both reports, 20 frames apart, must show the start spot, so the ball also stays put
        // after the respawn.
        Assert.Equal(2, o.Split("PlayerSphere at (0.00, 1.50, 0.00)").Length - 1);
    }

    [Fact]
    public void GoalIsLogged()
    {
        Assert.Contains("Ziel erreicht", Play.Run(1, "D 10\nwait 70"));
    }

    [Fact]
    public void ShotCostsAGrainAndFiresABullet()
    {
        string o = Play.Run(1, "Space\nshow\nwait 1\nwhere Bullet(Clone)\nwait 60\nwhere Bullet(Clone)");
        Assert.Contains("Grains: 9", o);
        Assert.Contains("Bullet(Clone) at (0.00, 1.01, 10.00)", o);
        // Removed after a second.
        Assert.Contains("? Object reference", o);
    }

    [Fact]
    public void PlantingFourSaplingsCostsTheirGrains()
    {
        // 10 grains and 6 from the cans on the way, less 4 saplings and the shot that Space also fires.
        string o = Play.Run(1, "W 5\nwait 297\nSpace\nshow");
        Assert.Contains("Saved: 4", o);
        Assert.Contains("Grains: 11", o);
    }

    [Fact]
    public void CrowsComeForSaplingsEatThemAndDieWhenShot()
    {
        string o = Play.Run(1, "W 5\nwait 297\nSpace\nS 5\nwait 200\nmouse 30 0 3\nSpace\nwait 2\nshow\nwait 600\nshow");
        // Four saplings bring four crows, and 600 frames after one crow is shot, one kill and one
        // saved sapling are counted.
        Assert.Equal(4, o.Split("Spawn Crow").Length - 1);
        Assert.Contains("Kills: 1", o);
        Assert.Contains("Saved: 1", o);
    }

    [Fact]
    public void HudShowsEveryCounterAndTheTimerCountsDown()
    {
        string o = Play.Run(1, "show\nwait 50\nshow");
        foreach (string label in new[] { "Collected: 0", "Grains: 10", "Saved: 0", "Kills: 0", "Time: 90:00", "Time: 89:00" })
            Assert.Contains(label, o);
    }

    [Fact]
    public void PauseStopsTimeAndTheTimer()
    {
        string o = Play.Run(1, "Escape\nshow\nwait 50\nshow\nEscape\nwait 50\nshow");
        Assert.Contains("PauseFields: Paused", o);
        // The show before the pause and the one during it both read 89:98, one frame in, and 50
        // frames after unpausing, the timer is one second lower.
        Assert.Equal(2, o.Split("Time: 89:98").Length - 1);
        Assert.Contains("Time: 88:98", o);
    }

    [Fact]
    public void MusicLoopsItsOwnTrack()
    {
        string o = Play.Run(1, "wait 13600");
        Assert.Contains("track1 plays at 270.02", o);
        Assert.DoesNotContain("track0", o);
    }
}
