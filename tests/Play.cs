using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs of the game on the stand-in, each with a data folder of its own.
/// </summary>
public static class Play
{
    /// <summary>
    /// A new data folder, then the game as at a program start.
    /// </summary>
    public static void Fresh()
    {
        Host.DataPath = Path.Combine(Path.GetTempPath(), "paddle-ball-tests", Guid.NewGuid().ToString());
        Restart();
    }

    /// <summary>
    /// The game as at a program start, on the same data folder: its static state as the runtime
    /// leaves it, and the example's scenes.
    /// </summary>
    public static void Restart()
    {
        Scenes.Register();
        GlobalGameManager._instance = null;
        GlobalGameManager.Paused = false;
        GlobalGameManager.LastCompletedLevel = 0;
        GlobalGameManager.SceneReady = false;
        GlobalGameManager.IsAdShowing = false;
        GlobalGameManager.StartLevel = -1;
        GlobalGameManager.AdPlayCounter = 0;
        GlobalGameManager.AdModCheck = 2;
        GlobalGameManager.AdsViewed = 0;
        DebugInfo.Instance = null;
    }

    public static void Load(string scene, int frames = 1)
    {
        SceneManager.LoadScene(scene);
        Host.Step(frames);
    }

    /// <summary>
    /// A fresh run with one scene of the test's own.
    /// </summary>
    public static void Scene(Action build)
    {
        Fresh();
        Host.AddScene("Assets/Scenes/Own.unity", build);
        Load("Own");
    }

    public static T Add<T>(string name, params object[] fields) where T : Component
    {
        T component = new GameObject(name).AddComponent<T>();
        Host.Set(component, fields);
        return component;
    }

    public static GameObject Find(string name) => Host.Find(name);

    public static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;

    public static float Y(string name) => Find(name).transform.position.y;

    public static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    /// <summary>
    /// Catches what the game logs from here on, such as the sounds it plays.
    /// </summary>
    public static StringWriter Log()
    {
        var log = new StringWriter();
        System.Console.SetOut(log);
        return log;
    }

    public static void Click(string name, int frames = 1)
    {
        Host.Click(Find(name));
        Host.Step(frames);
    }
}
