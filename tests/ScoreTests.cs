using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

/// <summary>The end screen and the score target against the score server stand-in.</summary>
public class ScoreTests
{
    static string FreeUrl()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://localhost:" + port + "/score/";
    }

    static Process Server(string url)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll"));
        start.ArgumentList.Add(url);
        Process server = Process.Start(start);
        server.StandardOutput.ReadLine();
        return server;
    }

    [Fact]
    public void EndScreenShowsTheScoresSendsThemAndKeepsThePersonalBest()
    {
        string url = FreeUrl();
        using Process server = Server(url);
        try
        {
            string o = Play.In(Play.NewFolder(), url, 0, "Return\nwait 2\nW 5\nwait 297\nSpace\nwait 1\nsend GlobalScripts GameOver", "wait 1\nshow\nsend UI MainMenu\nwait 2\nshow");
            Assert.Contains("Num: 4\nPlanted: 4\nCollected: 3\nCrows: 0", o);
            Assert.Contains("Personal Best: 4", o);
            Assert.Equal("4", new HttpClient().GetStringAsync(url).Result);
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void RightClickOnTheTargetReadsTheScore()
    {
        string url = FreeUrl();
        using Process server = Server(url);
        try
        {
            string empty = Play.In(Play.NewFolder(), url, 0, "Mouse1", "LeftControl+F+Alpha4\nwait 1\nshow");
            Assert.Contains("Server communication: GET: no score", empty);
            new HttpClient().PostAsync(url, new StringContent("7")).Result.EnsureSuccessStatusCode();
            string o = Play.In(Play.NewFolder(), url, 0, "Mouse1", "wait 2\nshow");
            Assert.Contains("Score: Score: 7", o);
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void AStoppedServerIsReportedAndTheGameGoesOn()
    {
        string o = Play.In(Play.NewFolder(), FreeUrl(), 0, "Mouse1", "LeftControl+F+Alpha4\nwait 1\nshow\nReturn\nwait 2\nshow");
        Assert.Contains("Server communication: GET failed", o);
        Assert.Contains("Score: Score: 0", o);
        Assert.Contains("Kills: 0", o);
    }
}
