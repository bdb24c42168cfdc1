// Test helpers: a fresh game session through host's scenes, and a fresh stand-in server process.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>A new run of the game; keepSettings keeps PlayerPrefs.json from the run before.</summary>
    public static Session Start(bool keepSettings = false)
    {
        if (!keepSettings) File.Delete("PlayerPrefs.json");
        return new Session();
    }

    /// <summary>Starts the game and waits until the Game scene is up.</summary>
    public static Session StartGame(bool keepSettings = false)
    {
        var session = Start(keepSettings);
        Assert.True(session.WaitUntil(() => Game.instance != null && Game.instance.gameObject.activeInHierarchy, 20));
        session.Wait(0.1f);
        return session;
    }

    public static void NoScriptErrors() => Assert.Empty(Engine.Exceptions);
}

/// <summary>The three stand-in servers in a node process, fed from data.json or from the given JSON.</summary>
public sealed class Server : IDisposable
{
    readonly Process process;
    readonly string dataFile;

    public Server(Func<string, string> editData = null)
    {
        string path = Path.Combine(Harness.Root, "stubs", "server", "data.json");
        if (editData != null)
        {
            dataFile = Path.GetTempFileName();
            File.WriteAllText(dataFile, editData(File.ReadAllText(path)));
            path = dataFile;
        }
        var info = new ProcessStartInfo("node") { RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Path.Combine(Harness.Root, "stubs", "server", "server.js"));
        info.ArgumentList.Add(path);
        process = Process.Start(info);
        var ready = new System.Threading.ManualResetEventSlim();
        process.OutputDataReceived += (_, e) => { if (e.Data != null && e.Data.Contains("servers ready")) ready.Set(); };
        process.ErrorDataReceived += (_, e) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Assert.True(ready.Wait(15000), "stand-in servers did not start");
    }

    public void Dispose()
    {
        if (!process.HasExited) { process.Kill(); process.WaitForExit(5000); }
        if (dataFile != null) File.Delete(dataFile);
    }
}
