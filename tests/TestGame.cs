using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in the test process as the start program does, on a temporary copy of the data
// folder, with game time stepped at 60 frames a second as fast as the machine allows.
internal static class TestGame
{
    internal static readonly List<string> Log = new List<string>();
    internal static readonly GameConsole Console = new GameConsole();
    internal static readonly string DataPath = Path.Combine(Path.GetTempPath(), "eos-tests-" + Guid.NewGuid().ToString("N"));

    static TestGame()
    {
        CopyData(DataPath);
        Application.dataPath = DataPath;
        Engine.log = (type, message) => { lock (Log) Log.Add(type + ": " + message); };
        Console.output = line => { lock (Log) Log.Add(line); };
        Program.Setup();
    }

    internal static void CopyData(string to)
    {
        string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        foreach (string f in Directory.GetFiles(from, "*.sql", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, f.Substring(from.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(f, target, true);
        }
    }

    // Opens a scene as the helper does: NewUI with the demo panel put away, unless asked not to.
    internal static void Open(string scene, bool demoPanel = false)
    {
        Network.Disconnect();
        Match2.lockActions = 0;
        foreach (string db in Directory.GetFiles(DataPath, "*.db", SearchOption.AllDirectories)) File.Delete(db);
        Program.CreateMissingDatabases(DataPath);
        SceneManager.Load(scene, LoadSceneMode.Single);
        var panel = GameConsole.Find("Menu/DemoPanel");
        if (panel != null && !demoPanel) panel.SetActive(false);
        lock (Log) Log.Clear();
        Frames(2);
    }

    // While other processes take part, frames keep to real time, as theirs do.
    internal static int Processes;
    static bool Paced { get { return Processes > 0; } }

    internal static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Console.Frame();
            Engine.Step(1f / 60);
            if (Paced) Thread.Sleep(16);
        }
    }

    // Runs console commands, each to its end.
    internal static void Do(params string[] commands)
    {
        foreach (string c in commands) Console.Enqueue(c);
        while (!Console.Idle) Frames(1);
        Frames(1);
    }

    internal static void Wait(float seconds) { Frames((int)(seconds * 60)); }

    // Steps frames, letting real time pass for other processes, until the condition holds.
    internal static void Until(Func<bool> condition, float realSeconds = 15)
    {
        var end = DateTime.Now.AddSeconds(realSeconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out; log:\n" + string.Join("\n", Logged()));
            Frames(1);
            if (!Paced) Thread.Sleep(2);
        }
    }

    internal static GameObject Find(string path) { return GameConsole.Find(path); }
    internal static T Get<T>(string path) { return Find(path).GetComponent<T>(); }
    internal static string Text(string path) { return Get<TMPro.TMP_Text>(path).text; }
    internal static bool Shown(string path) { var g = Find(path); return g != null && g.activeInHierarchy; }
    internal static string[] Logged() { lock (Log) return Log.ToArray(); }
    internal static bool Logged(string part) { return Logged().Any(l => l.Contains(part)); }
}
