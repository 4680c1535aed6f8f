// Starts the game as the example does, on a fresh engine with its own PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameRun : IDisposable
{
    protected readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameRun()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", _prefsFile);
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(_prefsFile);
        File.Delete(_prefsFile + ".savedgames.json");
    }

    protected static GameMgr game { get { return DontDestroySingleton<GameMgr>.Instance; } }

    /// <summary>Opens PreGameScene and runs until the login buttons show (a first run).</summary>
    protected static void StartToLoginPage()
    {
        Engine.LoadFirstScene("PreGameScene");
        Engine.Step(1);
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/LoginPage/_loginUi") != null, 10f), "login buttons never showed");
    }

    protected static void Tap(string path)
    {
        Assert.True(Engine.Tap(path), "nothing to tap at " + path);
        Engine.Step(2);
    }

    protected static void AssertNoExceptions()
    {
        Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
    }
}
