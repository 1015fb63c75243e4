/*
 * Each server test starts the score server as its own process on a free port, passes its URL to
 * the game through Play.In, and kills the server when the test ends. Play.In gets two chunks, so
 * it waits a second between them for the server's answer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

/// <summary>The end screen and the score target against the score server stand-in.</summary>
public class ScoreTests
{
    static string FreeUrl()
    {
        // Port 0 lets the system choose a free port, and the listener is stopped again so that the
        // server can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://localhost:" + port + "/score/";
    }

    /// <summary>Runs the test against the score server stand-in on a port of its own.</summary>
    static async Task WithServer(Func<string, Task> test)
    {
        string url = FreeUrl();
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll"));
        start.ArgumentList.Add(url);
        using Process server = Process.Start(start);
        // The server's first line of output is read as a sign that it is listening before the test
        // begins.
        server.StandardOutput.ReadLine();
        try { await test(url); } finally { server.Kill(); }
    }

    [Fact]
    public Task EndScreenShowsTheScoresSendsThemAndKeepsThePersonalBest() => WithServer(async url =>
    {
        string o = Play.In(Play.NewFolder(), url, 0, "Return\nwait 2\nW 5\nwait 297\nSpace\nwait 1\nsend GlobalScripts GameOver", "wait 1\nshow\nsend UI MainMenu\nwait 2\nshow");
        Assert.Contains("Num: 4\nPlanted: 4\nCollected: 3\nCrows: 0", o);
        Assert.Contains("Personal Best: 4", o);
        // Reading the URL directly shows that the game sent its score of 4.
        Assert.Equal("4", await new HttpClient().GetStringAsync(url));
    });

    [Fact]
    public Task RightClickOnTheTargetReadsTheScore() => WithServer(async url =>
    {
        string empty = Play.In(Play.NewFolder(), url, 0, "Mouse1", "LeftControl+F+Alpha4\nwait 1\nshow");
        Assert.Contains("Server communication: GET: no score", empty);
        (await new HttpClient().PostAsync(url, new StringContent("7"))).EnsureSuccessStatusCode();
        string o = Play.In(Play.NewFolder(), url, 0, "Mouse1", "wait 2\nshow");
        Assert.Contains("Score: Score: 7", o);
    });

    [Fact]
    public void AStoppedServerIsReportedAndTheGameGoesOn()
    {
        // No server is started on this URL, so the GET fails, yet the score reads 0 and the level
        // still starts.
        string o = Play.In(Play.NewFolder(), FreeUrl(), 0, "Mouse1", "LeftControl+F+Alpha4\nwait 1\nshow\nReturn\nwait 2\nshow");
        Assert.Contains("Server communication: GET failed", o);
        Assert.Contains("Score: Score: 0", o);
        Assert.Contains("Kills: 0", o);
    }
}
