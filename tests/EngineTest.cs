using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own persistent data folder, and keeps what the
/// game logs.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();

    protected EngineTest()
    {
        EngineHost.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(log);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    /// <summary>
    /// A new object with the component, its serialized references filled as a scene would.
    /// </summary>
    protected static T Add<T>() where T : Component
    {
        T component = new GameObject(typeof(T).Name).AddComponent<T>();
        EngineHost.Fill(component);
        return component;
    }

    protected static void Frames(float seconds)
    {
        for (float t = 0f; t < seconds; t += EngineHost.frameTime)
        {
            EngineHost.Step();
        }
    }

    protected static GameSettings AddGameSettings()
    {
        GameSettings settings = Add<GameSettings>();
        settings.PopulateUnitsData(CSVReader.ReadUnitsData(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", WebSettings.unitsDataPath))));
        return settings;
    }
}
