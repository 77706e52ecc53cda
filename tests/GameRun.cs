using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does, in a save folder of its own, with what it prints collected.
/// </summary>
public sealed class GameRun : IDisposable
{
    readonly StringWriter mOutput = new StringWriter();
    readonly TextWriter mConsole = Console.Out;
    public readonly string DataPath;

    public GameRun(string dataPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        ResetStatics();
        Console.SetOut(mOutput);
        Application.QuitRequested = false;
        EngineLoop.ExceptionCount = 0;
        GameStart.Boot();
    }

    /// <summary>Starts the game and runs it to the title.</summary>
    public static GameRun AtTitle(string dataPath = null)
    {
        GameRun game = new GameRun(dataPath);
        Assert.True(game.RunUntil("State: Title"), game.Output);
        return game;
    }

    public string Output => mOutput.ToString();

    public GameRun Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            GameStart.Run(line);
        }
        return this;
    }

    /// <summary>Runs frames until the text is printed (after the first `from` characters of the output); false when it is not within the limit.</summary>
    public bool RunUntil(string text, int maxFrames = 600, int from = 0)
    {
        for (int i = 0; i < maxFrames && Output.IndexOf(text, from, StringComparison.Ordinal) < 0; i++)
        {
            GameStart.Run("frames 1");
        }
        return Output.IndexOf(text, from, StringComparison.Ordinal) >= 0;
    }

    // Each run starts from the game's first state: its static fields empty, then as their initializers set them.
    static void ResetStatics()
    {
        foreach (Type t in typeof(GameStart).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
            {
                continue;
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
            {
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
            t.TypeInitializer?.Invoke(null, null);
        }
    }

    public void Dispose()
    {
        Console.SetOut(mConsole);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }
}
