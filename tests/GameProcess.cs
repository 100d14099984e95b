using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using static TestGame;

// Another process of the game, opened through the helper on its own copy of the data folder,
// driven by console commands on its standard input.
internal sealed class GameProcess : IDisposable
{
    readonly Process process;
    readonly List<string> lines = new List<string>();

    internal GameProcess(string scene)
    {
        string data = Path.Combine(Path.GetTempPath(), "eos-process-" + Guid.NewGuid().ToString("N"));
        CopyData(data);
        string helper = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../Helper/bin/Debug/Helper.exe"));
        var info = new ProcessStartInfo("mono", "\"" + helper + "\" " + scene)
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
        };
        info.EnvironmentVariables["EOS_DATA_PATH"] = data;
        Processes++;
        process = Process.Start(info);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        process.BeginOutputReadLine();
    }

    internal static GameProcess MasterServer()
    {
        var server = new GameProcess("MasterServer");
        Until(() => server.Show("MasterServer/ChatBox/TextLogScroller/Text Container").Contains("Listening on"));
        return server;
    }

    internal void Send(params string[] commands)
    {
        foreach (string c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
    }

    internal string[] Lines() { lock (lines) return lines.ToArray(); }

    // Sends show PATH and gives back the line it prints for that object.
    internal string Show(string path)
    {
        int from = Lines().Length;
        Send("show " + path);
        string line = null;
        Until(() => (line = Lines().Skip(from).FirstOrDefault(l => l.StartsWith(path + ":") || l == path)) != null);
        return line;
    }

    // Shows everything under PATH: the lines that show prints, in order.
    internal string[] ShowAll(string path)
    {
        int from = Lines().Length;
        Send("show " + path, "show end-of-show");
        Until(() => Lines().Skip(from).Contains("no object end-of-show"));
        return Lines().Skip(from).TakeWhile(l => l != "no object end-of-show").Where(l => l.StartsWith(path)).ToArray();
    }

    // Stops the process without ending it, so that it no longer answers.
    internal void Freeze() { Process.Start("kill", "-STOP " + process.Id).WaitForExit(); }

    public void Dispose()
    {
        Processes--;
        try
        {
            Process.Start("kill", "-CONT " + process.Id).WaitForExit();
            Send("quit");
            if (!process.WaitForExit(5000)) process.Kill();
        }
        catch (Exception) { }
    }
}
