// What every test shares: a fresh host with the start's scene list, its own PlayerPrefs file, and
// the start's commands. Tests run one at a time, as the engine stand-in is one static world.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    private readonly string prefsFile = Path.GetTempFileName();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        Host.Reset();
        Host.Seed(1);
    }

    /// <summary>Stores the given progress, then starts the program as the start does (scene 0).</summary>
    protected void Begin(params (string key, int value)[] prefs)
    {
        foreach ((string key, int value) in prefs) PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        Program.Start(Output);
    }

    /// <summary>Runs the start's commands, one a line.</summary>
    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Execute(command, Output);
    }

    protected static Character Wizard { get { return Get<Character>("Character"); } }
    protected static Inventory Bag { get { return Get<Inventory>("Character"); } }

    /// <summary>Puts the wizard at (x, y) (an Inspector edit), then runs that many frames.</summary>
    protected void Place(float x, float y = 1, int frames = 0)
    {
        Run(FormattableString.Invariant($"set Character Transform.position ({x}, {y})"));
        if (frames > 0) Run("frames " + frames);
    }

    /// <summary>Runs frames one at a time until done holds or the frames are spent; whether it holds.</summary>
    protected bool Until(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++) Run("frames 1");
        return done();
    }

    /// <summary>What was written to the console (Debug.Log) while the action ran.</summary>
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    protected static GameObject Find(string path)
    {
        return Host.Find(path);
    }

    protected static T Get<T>(string path)
    {
        return Host.Find(path).GetComponent<T>();
    }

    public void Dispose()
    {
        File.Delete(prefsFile);
    }
}
