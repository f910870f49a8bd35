// Shared test set-up: each test starts from a fresh, empty world of the engine stand-in with its
// own data folder and reads the shipped StreamingAssets; a test fails when the game logs an
// exception. Tests run one at a time: the stand-in is one static world.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();
    readonly List<string> _exceptions = new List<string>();

    protected static readonly string StreamingAssets = FindStreamingAssets();

    protected World()
    {
        Restart();
    }

    // A new run of the game on the same data folder.
    protected void Restart()
    {
        Engine.Reset(DataPath, StreamingAssets);
        Application.logMessageReceived += (condition, stack, type) =>
        {
            Log.Add(condition);
            if (type == LogType.Exception) _exceptions.Add(condition + "\n" + stack);
        };
    }

    protected void Frames(int count, float deltaTime = 1f / 30f)
    {
        for (int i = 0; i < count; i++) Engine.Step(deltaTime);
    }

    public virtual void Dispose()
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
    }

    static string FindStreamingAssets()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "StreamingAssets");
    }
}
