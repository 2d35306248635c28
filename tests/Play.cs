using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The scene is one per process, as in Unity: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the Player does, in this process or as its own.
static class Play
{
    /// <summary>
    /// Four levels above the test output folder.
    /// </summary>
    internal static string Root => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

    internal static string NewDir()
    {
        string d = Path.Combine(Path.GetTempPath(), "garneno_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    // Starts the player on its persistent data folder and runs its first frames; returns "GI".
    internal static GameObject Start(string persistent = null)
    {
        // Set before Player.Load, so the player takes its folders from them. A fresh persistent
        // folder means no autosave is left from an earlier test.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent ?? NewDir());
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(Root, "002_Assets", "StreamingAssets"));
        Player.Load();
        Steps(3);
        return GameObject.Find("GI");
    }

    internal static void Steps(int n)
    {
        for (int i = 0; i < n; i++) PlayerLoop.Step();
    }

    internal static void Quit()
    {
        Application.Quit();
        // Steps until the loop reports it has stopped, so nothing of this session runs on into the
        // next Start.
        while (PlayerLoop.Step()) { }
    }

    // Player.exe with these arguments, on its own persistent data folder: exit code (-1 when it was
    // stopped) and what it printed. With until, it is stopped once a line holds that text.
    internal static int Run(string persistent, string args, out string output, string until = null, int seconds = 120)
    {
        var psi = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe"), args)
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.EnvironmentVariables["UNITY_PERSISTENT_DATA_PATH"] = persistent;
        psi.EnvironmentVariables["UNITY_STREAMING_ASSETS_PATH"] = Path.Combine(Root, "002_Assets", "StreamingAssets");
        var p = Process.Start(psi);
        // Standard error is drained in the background, so a full error pipe cannot stall the child
        // while standard output is read.
        var err = p.StandardError.ReadToEndAsync();
        var text = new System.Text.StringBuilder();
        var deadline = DateTime.Now.AddSeconds(seconds);
        string line;
        while ((line = p.StandardOutput.ReadLine()) != null)
        {
            text.AppendLine(line);
            // The deadline is only checked when a line arrives, so a silent child keeps this loop
            // waiting.
            if ((until != null && line.Contains(until)) || DateTime.Now > deadline) break;
        }
        // With until, the child gets no more time once the line is seen. It is killed unless it
        // has already exited.
        bool exited = p.WaitForExit(until == null ? Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds) : 0);
        if (!exited) p.Kill();
        p.WaitForExit();
        output = text + p.StandardOutput.ReadToEnd() + err.Result;
        return exited ? p.ExitCode : -1;
    }
}
