using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes on the engine stand-in, with a PlayerPrefs file of the test's own.
/// </summary>
public static class Play
{
    /// <summary>A fresh engine and game state, empty prefs unless keep is set, and the scene loaded and started.</summary>
    public static void Start(string scene, bool keepPrefs = false)
    {
        EngineHost.Reset();
        EngineHost.LogWriter = null;
        string file = Path.Combine(Path.GetTempPath(), "game-tests.prefs.txt");
        if (!keepPrefs && File.Exists(file)) File.Delete(file);
        EngineHost.PrefsFile = file;
        GameManager.Instance.m_levelNumber = 0;
        Scenes.Register();
        EngineHost.LoadScene(scene);
        EngineHost.Frame();
    }

    /// <summary>GameLoader with that level, as the Levels page starts it, run until the rider rides.</summary>
    public static void Level(int level)
    {
        Start("MainMenu");
        GameManager.Instance.m_levelNumber = level;
        EngineHost.LoadScene("GameLoader");
        EngineHost.Run(4f);
    }

    /// <summary>A UI click (or animation event); fails the test when it cannot be delivered.</summary>
    public static void Click(string objectName, string method, string arg = null)
    {
        Assert.Null(Program.Click(objectName, method, arg));
        EngineHost.Frame();
    }

    /// <summary>A physics contact of other reported to the object.</summary>
    public static void Send(string objectName, string message, string otherName)
    {
        Assert.Null(Program.Send(objectName, message, otherName));
        EngineHost.Frame();
    }

    public static GameObject Find(string name)
    {
        GameObject go = Program.Find(name);
        Assert.NotNull(go);
        return go;
    }

    public static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }
}
