using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start program: registers the scenes and prefabs, opens NewUI, runs the frame loop and reads
// console commands from standard input.
internal static class Program
{
    // The setting EOS_MASTER_SERVER names the master server's address; unset, it is this machine.
    internal static void Setup()
    {
        if (Environment.GetEnvironmentVariable("EOS_MASTER_SERVER") == null)
            Environment.SetEnvironmentVariable("EOS_MASTER_SERVER", "127.0.0.1");
        CreateMissingDatabases(Application.dataPath);
        Scenes.Register();
    }

    // Each database ships as an SQL schema beside the place the scripts look for it.
    internal static void CreateMissingDatabases(string folder)
    {
        foreach (string schema in Directory.GetFiles(folder, "*.sql", SearchOption.AllDirectories))
        {
            string db = Path.ChangeExtension(schema, ".db");
            if (File.Exists(db)) continue;
            using (var c = new SqliteConnection("URI=file:" + db))
            {
                c.Open();
                using (var cmd = new SqliteCommand(File.ReadAllText(schema), c)) cmd.ExecuteNonQuery();
            }
        }
    }

    // Runs frames at about 60 a second of real time until the game quits.
    internal static void Run(GameConsole console)
    {
        new Thread(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null) console.Enqueue(line);
            console.Enqueue("quit");
        }) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!Engine.quitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            console.Frame();
            Engine.Step((float)Math.Min(now - last, 0.1));
            last = now;
            int rest = (int)((now + 1.0 / 60 - clock.Elapsed.TotalSeconds) * 1000);
            if (rest > 0) Thread.Sleep(rest);
        }
        Network.Disconnect();
    }

    static void Main()
    {
        Setup();
        SceneManager.Load("NewUI", LoadSceneMode.Single);
        Run(new GameConsole());
    }
}
