using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new scene with its own PERSISTENT_DATA_PATH and a seeded Random, and reads
/// what the game printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "driver-tests", Guid.NewGuid().ToString("N"));
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Console.SetOut(log);
        UnityEngine.Random.InitState(7);
        Host.NewScene();
    }

    /// <summary>What the game printed since the last call.</summary>
    protected string Log()
    {
        var text = log.ToString();
        log.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>Starts the game as the example does, and runs it for a second.</summary>
    protected void Launch()
    {
        new GameObject("Game", typeof(Game));
        Host.Wait(1);
    }

    /// <summary>A launch on a folder whose guide was already shown, then StartBtn and 2 s of run.</summary>
    protected void StartRun()
    {
        PlayerPrefs.SetInt("pref_has_show_guide", 1);
        Launch();
        Tap("StartUI/StartBtn");
        Host.Wait(2.2f);
    }

    protected static void Tap(string path) => Assert.True(Host.Tap(path), path);

    protected static string Show(string path = null) => Host.Show(path);

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Equal(0, Host.Exceptions);
    }
}
