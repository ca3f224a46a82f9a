using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays in a data folder of its own, through the start's scenes and player loop.
public sealed class TestGame : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "surf-test-" + Guid.NewGuid().ToString("N"));

    public TestGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        EngineHost.LogWriter = TextWriter.Null;
    }

    public TestGame Launch(float seconds = 1f)
    {
        GameHost.Boot();
        EngineHost.Run(seconds);
        return this;
    }

    public SaveGame Save => GameManager.Instance.GoSurfSave;

    public string Do(string commands)
    {
        var output = string.Empty;
        foreach (var line in commands.Split('\n'))
        {
            output += GameHost.Execute(line);
        }
        return output;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
