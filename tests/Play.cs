using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

/// <summary>
/// Runs the example as its own process, so each run starts with clean static state, in a folder of
/// its own (its PlayerPrefs), typing each chunk of commands and letting real time pass between
/// chunks for the score server's answers.
/// </summary>
static class Play
{
    public static string NewFolder() => Directory.CreateTempSubdirectory("game").FullName;

    public static string Run(int scene, params string[] chunks) => In(NewFolder(), null, scene, chunks);

    public static string In(string folder, string scoreUrl, int scene, params string[] chunks)
    {
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("" + scene);
        if (scoreUrl != null) start.Environment["SCORE_URL"] = scoreUrl;
        using Process game = Process.Start(start);
        var output = game.StandardOutput.ReadToEndAsync();
        foreach (string chunk in chunks)
        {
            game.StandardInput.WriteLine(chunk);
            game.StandardInput.Flush();
            if (chunks.Length > 1) Thread.Sleep(1000);
        }
        game.StandardInput.Close();
        game.WaitForExit();
        return output.Result;
    }
}
