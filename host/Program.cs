// The host program: starts the game and runs the frame loop in real time (60 frames a second)
// until Application.Quit or the end of the input, taking one input command a line from standard
// input. GAME_DATA names the data folder (default ./data); with HOST_FAST=1 the loop runs only
// through the waits in the input, without sleeping.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main()
    {
        var host = new GameHost(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
        bool fast = Environment.GetEnvironmentVariable("HOST_FAST") == "1";
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double now = 0, waitUntil = 0;
        while (!Engine.QuitRequested)
        {
            string line;
            while (now >= waitUntil && !Engine.QuitRequested && (fast ? lines.TryTake(out line, -1) : lines.TryTake(out line)))
            {
                if (line.StartsWith("wait "))
                    waitUntil = now + double.Parse(line.Substring(5), CultureInfo.InvariantCulture);
                else
                    host.Command(line);
                if (fast) break;
            }
            if (lines.IsCompleted && now >= waitUntil) break;
            host.Step();
            now += GameHost.FrameTime;
            if (!fast)
            {
                int ahead = (int)(now * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
        }
        host.Shutdown();
    }
}
