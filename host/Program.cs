// The start: builds the Loading scene, runs the frame loop at 60 frames a second and takes one typed
// command a line from standard input between frames (see README).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var session = new Session(paced: true);
        while (!Engine.QuitRequested)
        {
            if (lines.TryTake(out var command))
            {
                try { Console.Write(session.Do(command)); }
                catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
            }
            else if (lines.IsCompleted) Application.Quit();
            else session.Frame();
        }
    }
}
